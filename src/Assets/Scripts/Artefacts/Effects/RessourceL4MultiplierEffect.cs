/// <summary>
/// Multiplies the level 4 resource multiplier by value; copies compound.
/// </summary>
public class RessourceL4MultiplierEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.resourceLevel4Multiplier *= data.value;
    }
}
