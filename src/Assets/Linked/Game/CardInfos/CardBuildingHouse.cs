/*
 * A house card whose name, icon, description and building data all come from
 * BuildingDatabase.Instance.house. Every house card therefore shows the same building, and that
 * database must exist when the card is queried.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CardBuildingHouse", menuName = "Cards/CardBuildingHouse")]
public class CardBuildingHouse : CardBase
{
    void OnEnable()
    {
        // Set on each load so the type always reads BuildingHouse; CardDetails uses it to pick the
        // house frame colour.
        cardType = CardType.BuildingHouse;
    }

    public override Color GetBackgroundColor()
    {
        return new Color(253f / 255f, 216f / 255f, 141f / 255f, 255f / 255f);
    }

    public override string GetName()
    {
        return BuildingDatabase.Instance.house.buildingName;
    }

    public override Sprite GetIcon()
    {
        return BuildingDatabase.Instance.house.buildingIcon;
    }

    public override BuildingData GetBuildingData()
    {
        return BuildingDatabase.Instance.house;
    }

    public override string GetDescription()
    {
        return BuildingDatabase.Instance.house.description;
    }
}
