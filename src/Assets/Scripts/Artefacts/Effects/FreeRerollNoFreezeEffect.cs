/// <summary>
/// Turns on the free first carousel reroll and forbids freezing cards.
/// </summary>
public class FreeRerollNoFreezeEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.freeFirstCarouselRerollEachTurn = true;
        ctx.cannotFreezeCards = true;
    }
}
