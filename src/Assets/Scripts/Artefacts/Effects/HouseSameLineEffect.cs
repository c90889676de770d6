/// <summary>
/// Multiplies the same-line multiplier by value, so copies compound.
/// </summary>
public class HouseSameLineEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseOnSameLineMultiplier *= data.value;
    }
}
