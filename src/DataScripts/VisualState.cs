/// <summary>
/// Display states: face down, face down but selectable, or face up.
/// </summary>
public enum VisualState
{
    FaceDown,
    FaceDownSelectable,
    FaceUp
}
