/// <summary>
/// Multiplies the water-and-forest multiplier by value, so copies compound.
/// </summary>
public class HousesAdjacentWaterForestEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseAdjacentWaterForestMultiplier *= data.value;
    }
}
