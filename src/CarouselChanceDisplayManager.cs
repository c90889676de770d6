/*
 * Shows CardOfferPicker's tier multipliers in three labels as "×" and a number, such as "×1.0" or
 * "×1.25", or "×?" in all three when no picker exists.
 */
using TMPro;
using UnityEngine;

public class CarouselChanceDisplayManager : MonoBehaviour
{
    [Header("Texts next to your icons")]
    [SerializeField] private TextMeshProUGUI bestText;
    [SerializeField] private TextMeshProUGUI neutralText;
    [SerializeField] private TextMeshProUGUI wildText;

    private void OnEnable()
    {
        Refresh();
    }

    public void Start()
    {
        // Refreshes again because OnEnable can run before the picker's Awake has set Instance.
        Refresh();
    }

    public void Refresh()
    {
        if (CardOfferPicker.Instance == null)
        {
            Set("×?", "×?", "×?");
            return;
        }

        var w = CardOfferPicker.Instance.GetCurrentTierWeights();

        Set(
            $"×{w.best:0.0##}",
            $"×{w.neutral:0.0##}",
            $"×{w.wild:0.0##}"
        );
    }

    private void Set(string best, string neutral, string wild)
    {
        // Unassigned labels are skipped.
        if (bestText) bestText.text = best;
        if (neutralText) neutralText.text = neutral;
        if (wildText) wildText.text = wild;
    }
}
