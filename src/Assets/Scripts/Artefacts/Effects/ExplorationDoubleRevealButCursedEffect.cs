/*
 * Adds value, floored, to the reveal bonus, and sets the curse interval from value2, floored.
 */
using UnityEngine;

public class ExplorationDoubleRevealButCursedEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.explorationRevealCountBonus += Mathf.FloorToInt(data.value);
        ctx.explorationCurseEveryN = Mathf.FloorToInt(data.value2);
    }
}
