/*
 * Swaps a UI Outline's color and distance while the pointer hovers, then restores the values
 * captured in Awake on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Outline))]
public class ButtonOutlineHighlight : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] Color highlightColor = Color.yellow;
    [SerializeField] float highlightThickness = 3f;

    Outline outline;
    Color originalColor;
    float originalThickness;

    void Awake()
    {
        outline = GetComponent<Outline>();
        originalColor = outline.effectColor;
        // Only x is kept, so an uneven distance such as (2,1) comes back as (2,2) after the first
        // exit.
        originalThickness = outline.effectDistance.x; // on suppose x=y
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        outline.effectColor     = highlightColor;
        outline.effectDistance  = new Vector2(highlightThickness, highlightThickness);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        outline.effectColor     = originalColor;
        outline.effectDistance  = new Vector2(originalThickness, originalThickness);
    }
}
