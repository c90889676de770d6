/// <summary>
/// Sets the all-tier-4 house multiplier to value, replacing any earlier value.
/// </summary>
public class HouseAllTier4BuildingsEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseAllTier4BuildingsMultiplier = data.value;
    }
}
