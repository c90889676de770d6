/// <summary>
/// Multiplies the adjacent-empowered bonus by value, so copies compound.
/// </summary>
public class HouseAdjacentEmpowerBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseAdjacentEmpowerBonusMultiplier *= data.value;
    }
}
