/// <summary>
/// Multiplies the full-discard multiplier by value, so copies compound.
/// </summary>
public class HouseFullDiscardBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseFullDiscardMultiplier *= data.value;
    }
}
