/// <summary>
/// Sets both the skip-next-tax and the double-next-tax flags together.
/// </summary>
public class TaxDelayEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.skipNextTax = true;
        ctx.doubleNextTax = true;
    }
}
