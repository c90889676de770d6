/*
 * Shows and hides the help panel through one kept instance; a later copy destroys its own
 * GameObject in Awake.
 */
using UnityEngine;

public class HelpPanelManager : MonoBehaviour
{
    public static HelpPanelManager Instance { get; private set; }

    [Header("UI")]
    public GameObject panel;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void Display()
    {
        panel.SetActive(true);
    }

    public void Close()
    {
        panel.SetActive(false);
    }
}
