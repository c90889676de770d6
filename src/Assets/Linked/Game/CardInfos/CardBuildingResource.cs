/*
 * A resource-building card that wraps one BuildingData, assigned through Init or serialized, and
 * passes its name, icon and description through. Its background uses a shared constant colour.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CardBuildingResource", menuName = "Cards/CardBuildingResource")]
public class CardBuildingResource : CardBase
{
    public BuildingData buildingData;

    public void Init(BuildingData _buildingData)
    {
        buildingData = _buildingData;
    }

    void OnEnable()
    {
        cardType = CardType.BuildingResource;
    }

    public override Color GetBackgroundColor()
    {
        return Constants.COLOR_RESOURCE_BUILDING;
    }

    public override string GetName()
    {
        // buildingData must be assigned before any getter runs; otherwise reading its fields
        // throws.
        return buildingData.buildingName;
    }

    public override Sprite GetIcon()
    {
        return buildingData.buildingIcon;
    }

    public override BuildingData GetBuildingData()
    {
        return buildingData;
    }

    public override string GetDescription()
    {
        return buildingData.description;
    }
}
