/*
 * Shows details for one card in a single panel. Generate first hides the info container, the chain
 * viewer and the main node. For a non-null card it then colours the frame and fills either the
 * resource chain view or the house icon node. RefreshLocalizedTexts runs last and replaces the
 * title with the card's name looked up in the "cards" string table, so the raw names written
 * earlier serve as lookup keys.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization.Settings;

public class CardDetails : MonoBehaviour
{
    public static CardDetails Instance { get; private set; }

    public BuildingData buildingData;
    public CardBase Card;

    public GameObject CardTitleReference;
    public GameObject CardTitleBgReference;
    public GameObject CardDescriptionReference;

    public GameObject SimpleChainViewer;

    public GameObject CardInfoContainer;
    public Image CardInfoFrame;

    public GameObject mainNodeBuildingOrAction;

    public GameObject mainNodeBuildingOrActionImage;
    public GameObject Description;
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void Generate(CardBase card)
    {
        Card = card;
        // Resetting first means a null card leaves everything hidden and switching card types
        // leaves no stale node visible.
        CardInfoContainer.SetActive(false);
        SimpleChainViewer.GetComponent<SimpleChainViewer>().Hide();
        mainNodeBuildingOrAction.SetActive(false);

        if (card == null)
            return;

        // Apply frame color by rarity level (or default for houses)
        ApplyFrameColor(card);

        if (card is CardBuildingResource)
        {
            var cardBuilding = card as CardBuildingResource;
            CardInfoContainer.SetActive(true);
            buildingData = cardBuilding.buildingData;
            CardTitleReference.GetComponent<TextMeshProUGUI>().text = buildingData.buildingName;
            SimpleChainViewer.GetComponent<SimpleChainViewer>().SetUp(buildingData);
        }
        else if (card is CardBuildingHouse)
        {
            var cardBuilding = card as CardBuildingHouse;
            CardInfoContainer.SetActive(true);
            CardTitleReference.GetComponent<TextMeshProUGUI>().text = cardBuilding.GetName();
            mainNodeBuildingOrActionImage.GetComponent<Image>().sprite = cardBuilding.GetIcon();
            mainNodeBuildingOrAction.SetActive(true);
        }

        // Runs for both branches, overwriting the title set above.
        RefreshLocalizedTexts();
    }

    private void ApplyFrameColor(CardBase card)
    {
        if (CardInfoFrame == null)
            return;

        FrameRarityColors colorDb = FrameRarityColors.Instance;
        if (colorDb == null)
        {
            // Fallback: keep white if no database found
            CardInfoFrame.color = Color.white;
            return;
        }

        // Houses always use the house colour, whatever their building data.
        if (card.cardType == CardBase.CardType.BuildingHouse)
        {
            CardInfoFrame.color = colorDb.GetHouseColor();
        }
        else
        {
            BuildingData data = card.GetBuildingData();
            if (data != null && data.outputResources != null && data.outputResources.Length > 0)
            {
                // Only the first output decides rarity: outputs at levels 2 and 3 give the level 2
                // colour.
                int level = data.outputResources[0].ResourceLevel;
                CardInfoFrame.color = colorDb.GetRarityColor(level);
            }
            else
            {
                // No data or no outputs falls back to white.
                CardInfoFrame.color = Color.white;
            }
        }
    }

    public void Close()
    {
        CardInfoContainer.SetActive(false);
    }
    
    public void RefreshLocalizedTexts()
    {
        // Card must be non-null here; Generate returns early on null before reaching this call.
        CardTitleReference.GetComponent<TextMeshProUGUI>().text = LocalizationSettings.StringDatabase.GetLocalizedString("cards", Card.GetName());

    }
}
