/*
 * Sets the biome-mix income multiplier from value2 and the required count from value rounded; 2.5
 * rounds to 2.
 */
using UnityEngine;

public class HouseAdjacentMultiplesBiomesEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseAdjacentMultipleBiomesIncomeMultiplier = data.value2;
        ctx.houseAdjacentMultipleBiomesRequiredCount = Mathf.RoundToInt(data.value);
    }
}
