/*
 * Makes a button's content look pressed by raising the bottom padding of a horizontal layout group
 * on pointer down and restoring the value captured in Awake on release. Without an assigned layout
 * group, the component disables itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonTextPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private HorizontalLayoutGroup layoutGroup;
    [SerializeField] private int pressedBottomPadding = 8;
    private int originalBottomPadding;

    private void Awake()
    {
        if (layoutGroup == null)
        {
            Debug.LogError("HorizontalLayoutGroup is not assigned.", this);
            enabled = false;
            return;
        }

        originalBottomPadding = layoutGroup.padding.bottom;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SetBottomPadding(pressedBottomPadding);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SetBottomPadding(originalBottomPadding);
    }

    private void SetBottomPadding(int value)
    {
        // Change padding only if the button is interactable (working)
        if (transform.GetComponent<Button>().interactable)
        {
            // Assigning the padding back through the property and then forcing a rebuild makes the
            // shift show in this frame.
            RectOffset padding = layoutGroup.padding;
            padding.bottom = value;
            layoutGroup.padding = padding;

            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.GetComponent<RectTransform>());
        }
    }
}
