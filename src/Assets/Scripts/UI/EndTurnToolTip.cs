/*
 * Shows the localized end-turn shortcut hint through the shared tooltip manager while the pointer
 * is over this element, and hides it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EndTurnToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.ShowTooltip("end_turn_shortcut"); // Localization key in ui_tooltips table
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.HideTooltip();
    }
}
