/// <summary>
/// Multiplies the best-row income bonus by value, so copies compound.
/// </summary>
public class HouseBestRowBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseBestRowIncomeBonusMultiplier *= data.value;
    }
}
