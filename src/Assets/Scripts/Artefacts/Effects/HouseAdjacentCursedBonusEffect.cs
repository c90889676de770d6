/// <summary>
/// Multiplies the adjacent-cursed bonus by value, so copies compound.
/// </summary>
public class HouseAdjacentCursedBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseAdjacentCursedBonusMultiplier *= data.value;
    }
}
