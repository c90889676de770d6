/*
 * Writes the given string into the TextMeshProUGUI component on this same GameObject.
 */
using TMPro;
using UnityEngine;

public class TextDebug : MonoBehaviour
{
    public void Generate(string text)
    {
        transform.GetComponent<TextMeshProUGUI>().text = text;
    }
}
