/// <summary>
/// Sets the extra-draw-without-discard flag from the artifact's boolean value.
/// </summary>
public class ExtraCardNoDiscardEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.extraDrawNoDiscardPerTurn = data.booleanValue;
    }
}
