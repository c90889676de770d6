/*
 * Writes the application version, prefixed with "v", into this object's label at start.
 */
using TMPro;
using UnityEngine;

public class VersionDisplay : MonoBehaviour
{
    void Start()
    {
        GetComponent<TextMeshProUGUI>().text = "v" + Application.version;
    }
}
