/// <summary>
/// Sets the per-turn extra draw flag from the artifact's boolean value.
/// </summary>
public class ExtraCardEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.extraDrawPerTurn = data.booleanValue;
    }
}
