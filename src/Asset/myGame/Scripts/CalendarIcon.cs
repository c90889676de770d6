/*
 * Sets up one calendar cell for a turn type: Generate tints the cell's own Image by type, marks
 * the current turn with its Outline and sets the label, and hovering shows a tooltip key chosen by
 * that type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CalendarIcon : MonoBehaviour,
    IPointerEnterHandler,
    IPointerExitHandler
{
    public Image icon;
    public Sprite iconBuilding;
    public Sprite iconTaxes;
    public TextMeshProUGUI text;

    private TurnType turntype;

    public void Generate(TurnType _turntype, bool currentTurn, string _text)
    {
        turntype = _turntype;
        // Action has no case here, so that cell keeps its prefab colour.
        switch (_turntype)
        {
            case TurnType.ResourceBuilding:
                transform.GetComponent<Image>().color = Constants.COLOR_RESOURCE_BUILDING;
                break;
            case TurnType.Taxes:
                transform.GetComponent<Image>().color = Constants.COLOR_TAXES;
                break;
            case TurnType.HouseBuilding:
                transform.GetComponent<Image>().color = Constants.COLOR_HOUSE_BUILDING;
                break;
            case TurnType.Reward:
                transform.GetComponent<Image>().color = Constants.COLOR_REWARD;
                break;
        }

        // The outline is only turned on here, so a cell once generated as current stays outlined
        // if Generate runs again with false.
        if (currentTurn) transform.GetComponent<Outline>().enabled = true;

        text.text = _text;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // HouseBuilding and Action show no tooltip, yet exit still calls HideTooltip.
        switch (turntype)
        {
            case TurnType.ResourceBuilding:
                SimpleTooltipManager.Instance.ShowTooltip("turntip_resource");
                break;
            case TurnType.Taxes:
                SimpleTooltipManager.Instance.ShowTooltip("turntip_taxes");
                break;
            case TurnType.Reward:
                SimpleTooltipManager.Instance.ShowTooltip("turntip_reward");
                break;
            case TurnType.HouseBuilding:
            case TurnType.Action:
                break;

        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.HideTooltip();
    }
}   
