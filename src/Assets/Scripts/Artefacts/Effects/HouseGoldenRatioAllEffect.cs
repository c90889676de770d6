/*
 * Sets the golden-ratio multiplier to value and the required biome count to value2 floored.
 */
using UnityEngine;

public class HouseGoldenRatioAllEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseGoldenRatioAllMultiplier = data.value;
        ctx.houseGoldenRatioRequiredBiomeCount = Mathf.FloorToInt(data.value2);
    }
}
