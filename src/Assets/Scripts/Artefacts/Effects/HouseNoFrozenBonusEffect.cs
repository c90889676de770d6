/// <summary>
/// Multiplies the no-frozen multiplier by value, so copies compound.
/// </summary>
public class HouseNoFrozenBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseNoFrozenMultiplier *= data.value;
    }
}
