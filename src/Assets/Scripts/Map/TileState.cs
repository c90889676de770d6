/// <summary>
/// A map tile's condition: normal, empowered or cursed.
/// </summary>
public enum TileState
{
    Idle,
    Empowered,
    Cursed
}
