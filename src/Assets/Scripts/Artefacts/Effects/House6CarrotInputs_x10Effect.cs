/// <summary>
/// Sets, not multiplies, the six-carrot-input house multiplier to value.
/// </summary>
public class House6CarrotInputs_x10Effect : IArtifactEffect
{
    public void Apply(ArtifactData data, ArtifactContext ctx)
    {
        ctx.houseSixCarrotInputsIncomeMultiplier = data.value;
    }
}
