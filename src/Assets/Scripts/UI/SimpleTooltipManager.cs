/*
 * Keeps one tooltip manager and passes show and hide requests to its SimpleTooltip. A key is
 * looked up in a localization table, and the resulting text is shown as it is.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;

public class SimpleTooltipManager : MonoBehaviour
{
    private const string TooltipTable = "ui_tooltips";

    public static SimpleTooltipManager Instance { get; private set; }

    [Header("UI")]
    [SerializeField] private SimpleTooltip tooltip;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    // Shows the text of a key of the ui_tooltips table
    public void ShowTooltip(string key)
    {
        // This always reads from ui_tooltips; keys from other tables go through
        // ShowTooltipFromTable.
        ShowTooltipFromTable(TooltipTable, key);
    }

    public void ShowTooltipFromTable(string table, string key)
    {
        ShowRawTooltip(LocalizationSettings.StringDatabase.GetLocalizedString(table, key));
    }

    public void ShowRawTooltip(string text)
    {
        tooltip.ShowTooltip(text);
    }

    public void HideTooltip()
    {
        tooltip.HideTooltip();
    }
}
