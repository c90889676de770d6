/*
 * Exposes one text element used to display action charges in a simple form.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class ActionChargesSimpleDisplay : MonoBehaviour
{
    public TextMeshProUGUI text;
}
