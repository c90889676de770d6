/*
 * Copies the artifact's value into the reroll free-chance multiplier.
 */
using UnityEngine;

public class ActionRerollFreeChanceEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.actionRerollFreeChanceMultiplier = data.value;
    }
}
