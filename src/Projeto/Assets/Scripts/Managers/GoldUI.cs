/*
 * Shows the player's gold against the effective tax as "gold / tax". It redraws on every gold or
 * tax change, having subscribed to both events in Start.
 */
using TMPro;
using UnityEngine;

public class GoldUI : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private TextMeshProUGUI goldText;

    private void Start()
    {
        GameManager.Instance.OnGoldChanged += OnGoldChanged;
        TurnManager.Instance.OnTaxesChanged += OnTaxesChanged;
        ForceRefresh();
    }

    private void OnDestroy()
    {
        // Either manager may already be destroyed, so each one is null-checked before
        // unsubscribing.
        if (GameManager.Instance != null)
            GameManager.Instance.OnGoldChanged -= OnGoldChanged;
        if (TurnManager.Instance != null)
            TurnManager.Instance.OnTaxesChanged -= OnTaxesChanged;
    }

    private void OnGoldChanged(int gold)
    {
        ForceRefresh();
    }

    private void OnTaxesChanged(int taxes, float reductionRatio)
    {
        ForceRefresh();
    }

    // Gold against the tax the king will really take
    public void ForceRefresh()
    {
        goldText.text = $"{GameManager.Instance.Gold} / {TurnManager.Instance.EffectiveTaxes}";
    }
}
