/// <summary>
/// Multiplies the level 3 resource multiplier by value; copies compound.
/// </summary>
public class RessourceL3MultiplierEffect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.resourceLevel3Multiplier *= data.value;
    }
}
