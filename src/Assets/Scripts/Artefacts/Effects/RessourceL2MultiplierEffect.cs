/// <summary>
/// Multiplies the level 2 resource multiplier by value; copies compound.
/// </summary>
public class RessourceL2MultiplierEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.resourceLevel2Multiplier *= data.value;
    }
}
