/// <summary>
/// Copies the boolean value into the cursed-acts-as-empowered flag.
/// </summary>
public class GameplayCursedActAsEmpowerEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.gameplayCursedActAsEmpowered = data.booleanValue;
    }
}
