/// <summary>
/// Turns on the yearly random free action flag, whatever the data holds.
/// </summary>
public class YearlyRandomFreeActionWithRandomBlockedActionEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.yearlyRandomFreeAction = true;
    }
}
