/// <summary>
/// Multiplies the not-next-to-a-house bonus by value, so copies compound.
/// </summary>
public class HouseNotAdjacentToHouseBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseNotAdjacentToHouseBonusMultiplier *= data.value;
    }
}
