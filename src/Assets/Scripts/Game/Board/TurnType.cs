/// <summary>
/// Kinds of turn; GameAssets builds a year from ResourceBuilding, Reward and Taxes.
/// </summary>
public enum TurnType
{
    ResourceBuilding,
    HouseBuilding,
    Action,
    Reward,
    Taxes
}
