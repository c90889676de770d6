/// <summary>
/// Lifts placement rules and sets one cursed tile per invalid placement.
/// </summary>
public class IgnorePlacementRulesEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.ignorePlacementRules = true;
        ctx.cursedTilesOnInvalidPlacement = 1;
    }
}
