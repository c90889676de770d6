/*
 * Copies the artifact's value into the move free-chance multiplier.
 */
using UnityEngine;

public class ActionMoveFreeChanceEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.actionMoveFreeChanceMultiplier = data.value;
    }
}
