public class HousesAdjacentWaterForestEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseAdjacentWaterForestEffect *= data.value;
    }
}
