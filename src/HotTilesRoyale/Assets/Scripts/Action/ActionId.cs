/// <summary>
/// The five actions; GameAssets' ActionTable binds keys Q to T in this order.
/// </summary>
public enum ActionId
{
    RedrawCarousel,
    MoveTile,
    RerollTile,
    EmpowerTileOnly,
    EmpowerTileWithCurse
}
