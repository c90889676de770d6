/*
 * Enables the same-action bonus: value floored is the repeat discount and value2 floored is the
 * change penalty.
 */
using UnityEngine;

public class SameActionBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.sameActionBonusEnabled = true;
        ctx.sameActionRepeatDiscount = Mathf.FloorToInt(data.value);
        ctx.sameActionChangePenalty = Mathf.FloorToInt(data.value2);
    }
}
