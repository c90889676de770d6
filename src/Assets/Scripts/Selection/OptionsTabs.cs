/*
 * Activates the tab at the given index and deactivates all others; an index out of range hides
 * every tab.
 */
using UnityEngine;

public class OptionsTabs : MonoBehaviour
{
    public GameObject[] tabContents;

    public void OpenTab(int index)
    {
        for (int i = 0; i < tabContents.Length; i++)
        {
            tabContents[i].SetActive(i == index);
        }
    }
}
