/// <summary>
/// Multiplies the not-on-plain bonus by value, so copies compound.
/// </summary>
public class HouseNotOnPlainBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseNotOnPlainBonusMultiplier *= data.value;
    }
}
