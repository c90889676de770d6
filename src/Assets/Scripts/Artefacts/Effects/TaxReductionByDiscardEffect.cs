/// <summary>
/// Sets the tax reduction per discarded card from value, capped by maxValue.
/// </summary>
public class TaxReductionByDiscardEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.taxReductionPerDiscardPerCard = data.value;
        ctx.taxReductionPerDiscardMax = data.maxValue;
    }
}
