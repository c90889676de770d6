/*
 * A singleton panel for the start of each year. ShowAndWait fills in the localized year and tax
 * texts, then suspends until Continue is called, and Continue also hides the panel. A caller that
 * yields on ShowAndWait is paused until the player continues.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

using TMPro;

/// <summary>
/// Runs Awake early so that Instance is set before the Awake and Start methods of default-order
/// scripts.
/// </summary>
[DefaultExecutionOrder(-300)]
public class BeginYearPanelManager : MonoBehaviour
{
    public static BeginYearPanelManager Instance { get; private set; }

    [Header("Reference")]
    public GameObject panel;

    public GameObject gainANewHouse;

    public TextMeshProUGUI yearText;
    public LocalizedString yearTitleLocalized;
    public TextMeshProUGUI taxOfTheYearText;

    public Button continueButton;

    bool choiceMade = false;

    private void Awake()
    {
        // A second instance destroys its own GameObject and keeps the first one as Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    public IEnumerator ShowAndWait()
    {
        continueButton.interactable = false;
        panel.SetActive(true);
        // Reset before waiting, so a Continue from an earlier year does not end this wait at once.
        choiceMade = false;

        gainANewHouse.SetActive(false); //On le reactivera plus tard avec un evenement

        // The year_title string receives the current year as {0} and the run length in years as
        // {1}.
        yearText.text = string.Format(
            LocalizationSettings.StringDatabase.GetLocalizedString(
                "general_ui", "year_title"
            ),
            TurnManager.Instance.year,
            GameManager.Instance.runDurationYears
        );

        taxOfTheYearText.text = string.Format(
            LocalizationSettings.StringDatabase.GetLocalizedString(
                "general_ui", "kings_tax_of_the_round"
            ),
            TurnManager.Instance.Taxes
        );

        // The new-house notice is shown from year two onward.
        if (TurnManager.Instance.year > 1)
            gainANewHouse.SetActive(true);

        continueButton.interactable = true;
        yield return new WaitUntil(() => choiceMade);
    }

    public void Continue()
    {
        choiceMade = true;
        panel.SetActive(false);
    }
}
