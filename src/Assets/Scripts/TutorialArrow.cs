/// <summary>
/// Tutorial arrow placements: none, or one of four sides.
/// </summary>
public enum TutorialArrow
{
    None,
    Top,
    Left,
    Right,
    Down
}
