/*
 * Builds a clickable node of a chain view from building or resource data and keeps that data in
 * nodeData. A click raises the shared OnNodeButtonClicked event first. It then passes the node's
 * data to the SimpleChainViewer component on the linked object, so that data becomes the viewer's
 * new subject.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class SimpleChainViewerNode : MonoBehaviour
{
    public GameObject text;
    public GameObject image;
    public GameObject button;
    public GameObject level;
    public object nodeData;

    public GameObject SimpleChainViewer;
    public Sprite resourceBackground;
    /// <summary>
    /// The event is static, so each subscriber hears clicks from every node, and it carries no
    /// arguments.
    /// </summary>
    public static event Action OnNodeButtonClicked;
    public void SetUp(object nodeData)
    {
        this.nodeData = nodeData;
        // Optional children are hidden first, so only the branches below that match the data show
        // them again.
        image.SetActive(false);
        level.SetActive(false);
        ResourceData resourceData = nodeData as ResourceData;
        if (resourceData != null)
        {
            button.GetComponent<UnityEngine.UI.Image>().sprite = resourceBackground;
            if (resourceData.resourceIcon != null)
            {
                image.SetActive(true);
                image.GetComponent<UnityEngine.UI.Image>().sprite = resourceData.resourceIcon;
            }
            text.GetComponent<TextMeshProUGUI>().text = LocalizationSettings.StringDatabase.GetLocalizedString("cards", resourceData.resourceName);
            if (resourceData.rawMaterial == false)
            {
                level.SetActive(true);
                // Unlike the main node, the gold gain is added; level 3 with goldGain 15 reads "3*
                // (15G)".
                level.GetComponent<TextMeshProUGUI>().text = resourceData.ResourceLevel.ToString() + "* (" + resourceData.goldGain + "G)";
            }
        }
        BuildingData buildingData = nodeData as BuildingData;
        if (buildingData != null)
        {
            // A single allowed tile type is used directly as the sprite key; any other count uses
            // the TileType.All sprite.
            if (buildingData.CountAllowedTileTypes() == 1)
            {
                button.GetComponent<UnityEngine.UI.Image>().sprite = TileDatabase.Instance.tilesSprites[buildingData.allowedTileTypes];
            }
            else
            {
                button.GetComponent<UnityEngine.UI.Image>().sprite = TileDatabase.Instance.tilesSprites[TileType.All];
            }

            if (buildingData.buildingIcon !=null)
            {
                image.SetActive(true);
                image.GetComponent<UnityEngine.UI.Image>().sprite = buildingData.buildingIcon;
            }
            text.GetComponent<TextMeshProUGUI>().text =  LocalizationSettings.StringDatabase.GetLocalizedString("cards", buildingData.buildingName);
        }
        // Old listeners are cleared so that a node set up again fires once, and only for its
        // latest data.
        button.GetComponent<Button>().onClick.RemoveAllListeners();
        button.GetComponent<Button>().onClick.AddListener(() => { OnButtonClick(nodeData); });
    }
    private void OnButtonClick(object node) {
        Debug.Log("OnButtonClick");
        // The null-conditional call means a click with no subscribers still reaches the viewer
        // below.
        OnNodeButtonClicked?.Invoke();
        SimpleChainViewer.GetComponent<SimpleChainViewer>().SetUp(node);
    }
}
