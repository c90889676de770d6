/*
 * Fills one node of a chain view from data passed as a plain object that may be BuildingData or
 * ResourceData. Each type is tested with a separate cast, and data of any other type leaves the
 * three optional children hidden. A building node gets a tile background, an optional neighbor
 * tile, an icon and a localized name. A resource node gets a fixed background, an icon, a name
 * and, if it is not a raw material, a level. The name text is shown when the pointer enters and
 * hidden when it leaves.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.EventSystems;
using TMPro;

public class SimpleChainViewerMainNode : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject text;
    public GameObject image;
    public GameObject level;
    public GameObject neighbor;
    public Sprite resourceBackground;
    public void SetUp(object nodeData)
    {
        // Hiding the optional children first keeps a reused node from showing leftovers from
        // earlier data; only the branches below switch them back on.
        image.SetActive(false);
        neighbor.SetActive(false);
        level.SetActive(false);
        BuildingData buildingData = nodeData as BuildingData;
        if (buildingData != null)
        {
            // Only a building allowed on exactly one tile type can use allowedTileTypes directly
            // as the sprite key; any other count falls back to the TileType.All sprite.
            if (buildingData.CountAllowedTileTypes() == 1)
            {
                GetComponent<UnityEngine.UI.Image>().sprite = TileDatabase.Instance.tilesSprites[buildingData.allowedTileTypes];
            }
            else {
                GetComponent<UnityEngine.UI.Image>().sprite = TileDatabase.Instance.tilesSprites[TileType.All];
            }
            // The neighbor badge appears only when exactly one required neighbor tile type is
            // counted.
            if(buildingData.CountRequiredNeighborTileType() == 1)
            {
                neighbor.SetActive(true);
                neighbor.GetComponent<UnityEngine.UI.Image>().sprite = TileDatabase.Instance.tilesSprites[buildingData.requiredNeighborTileType];
            }
            if (buildingData.buildingIcon != null)
            {
                image.SetActive(true);
                image.GetComponent<UnityEngine.UI.Image>().sprite = buildingData.buildingIcon;
            }
            // The building name is used as a key into the "cards" localization table.
            text.GetComponent<TextMeshProUGUI>().text = LocalizationSettings.StringDatabase.GetLocalizedString("cards", buildingData.buildingName);
        }
        ResourceData resourceData = nodeData as ResourceData;
        if (resourceData != null)
        {
            GetComponent<UnityEngine.UI.Image>().sprite = resourceBackground;
            if (resourceData.resourceIcon != null)
            {
                image.SetActive(true);
                image.GetComponent<UnityEngine.UI.Image>().sprite = resourceData.resourceIcon;
            }
            text.GetComponent<TextMeshProUGUI>().text = LocalizationSettings.StringDatabase.GetLocalizedString("cards", resourceData.resourceName);
            // Raw materials show no level badge; for a resource at level 2 the badge reads "2*".
            if(resourceData.rawMaterial == false)
            {
                level.SetActive(true);
                level.GetComponent<TextMeshProUGUI>().text = resourceData.ResourceLevel.ToString()+"*";
            }
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        text.SetActive(true);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        text.SetActive(false);
    }
}
