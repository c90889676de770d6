/// <summary>
/// Multiplies the level 1 resource multiplier by value; copies compound.
/// </summary>
public class RessourceL1MultiplierEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.resourceLevel1Multiplier *= data.value;
    }
}
