/// <summary>
/// Sets the illegal-aging multiplier to value, replacing any earlier setting.
/// </summary>
public class IllegalAgingEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.illegalAgingValueMultiplier = data.value;
    }
}
