/// <summary>
/// Multiplies the adjacent-water bonus by value, so copies compound.
/// </summary>
public class HouseAdjacentWaterBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseAdjacentWaterBonusMultiplier *= data.value;
    }
}
