/*
 * A screen tooltip that follows the mouse and sizes its background to fit its text. ShowTooltip
 * activates the object before setting the text. Update runs only while the object is active; it
 * moves the tooltip and keeps it inside the canvas's right and top edges.
 */
using TMPro;
using UnityEngine;

public class SimpleTooltip : MonoBehaviour
{
    [SerializeField] private RectTransform canvasRectTransform;
    [SerializeField] private TextMeshProUGUI textMeshPro;
    [SerializeField] private RectTransform backgroundRectTransform;

    void Awake()
    {
        HideTooltip();
    }

    void SetText(string tooltipText)
    {
        textMeshPro.SetText(tooltipText);
        // Forcing a mesh update lets GetRenderedValues measure the new text in this frame instead
        // of the old one.
        textMeshPro.ForceMeshUpdate();

        Vector2 textSize = textMeshPro.GetRenderedValues(false);

        Vector2 padding = new Vector2(20f, 20f);
        backgroundRectTransform.sizeDelta = textSize + padding;
    }

    void Update()
    {
        // Dividing by the canvas scale turns screen pixels into canvas units, the same units the
        // rect widths use.
        Vector2 anchoredPosition = Input.mousePosition / canvasRectTransform.localScale.x;


        if (anchoredPosition.x + backgroundRectTransform.rect.width > canvasRectTransform.rect.width)
        {
            anchoredPosition.x = canvasRectTransform.rect.width - backgroundRectTransform.rect.width;
        }
        if (anchoredPosition.y + backgroundRectTransform.rect.height > canvasRectTransform.rect.height)
        {
            anchoredPosition.y = canvasRectTransform.rect.height - backgroundRectTransform.rect.height;
        }


        transform.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
    }

    public void ShowTooltip(string tooltipText)
    {

        gameObject.SetActive(true);

        SetText(tooltipText);
    }

    public void HideTooltip()
    {
        gameObject.SetActive(false);
    }
}
