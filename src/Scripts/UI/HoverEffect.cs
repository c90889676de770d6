using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shows elementToShow while the pointer is over the element. A null elementToShow makes both calls
/// do nothing.
/// </summary>
public class HoverEffect : MonoBehaviour
{
    public GameObject elementToShow;

    // OnPointerEnter : Appelé quand la souris entre dans le périmètre du Button
    public void OnPointerEnter()
    {
        if (elementToShow != null)
        {
            elementToShow.SetActive(true);
        }
    }

    // OnPointerExit : Appelé quand la souris quitte le périmètre du Button
    public void OnPointerExit()
    {
        if (elementToShow != null)
        {
            elementToShow.SetActive(false);
        }
    }
}
