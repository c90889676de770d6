/*
 * Holds the text element that shows charges on the end-year action button.
 */
using TMPro;
using UnityEngine;

public class ActionButtonEndYear : MonoBehaviour
{
    public TextMeshProUGUI charges;
}
