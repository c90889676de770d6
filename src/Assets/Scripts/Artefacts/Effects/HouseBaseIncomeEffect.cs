/// <summary>
/// Adds value to base house income, so copies stack additively.
/// </summary>
public class HouseBaseIncomeEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.baseHouseIncome += data.value;
    }
}
