/// <summary>
/// What sets off a decree's condition; GainHouseOnExploration uses OnExploration.
/// </summary>
public enum ArtifactTrigger
{
    None,
    OnExploration
}
