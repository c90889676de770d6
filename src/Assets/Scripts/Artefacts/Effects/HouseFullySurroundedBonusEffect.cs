/// <summary>
/// Multiplies the fully-surrounded bonus by value, so copies compound.
/// </summary>
public class HouseFullySurroundedBonusEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseFullySurroundedBonusMultiplier *= data.value;
    }
}
