/// <summary>
/// Multiplies the empty-deck income multiplier by value, so copies compound.
/// </summary>
public class HouseIncomeIfDeckEmptyEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseIncomeIfDeckEmptyMultiplier *= data.value;
    }
}
