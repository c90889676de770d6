/// <summary>
/// Applies one artifact's data to a shared ArtifactContext.
/// </summary>
public interface IArtifactEffect
{
    void Apply(ArtifactData data, ArtifactContext ctx);
}
