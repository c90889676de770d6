/// <summary>
/// Adds value to the flat tax reduction, stacking across artifacts.
/// </summary>
public class TaxGlobalReduction : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.taxFlatReductionFromArtifacts += data.value;
    }
}
