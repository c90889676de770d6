/*
 * Animates the mana display. Each OnManaChanged from GameManager stops any running tween and eases
 * the shown value toward the new mana over smoothDuration, redrawing the fill, the "current/max"
 * text and the indicator's x on every frame. Start subscribes and reads the starting mana, so
 * GameManager.Instance must already exist.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ManaBar : MonoBehaviour
{
    [SerializeField] private float indicatorFullX = -50f;   // x when mana = 100%
    [SerializeField] private float indicatorEmptyX = 750f;  // x when mana = 0%
    
    /// <summary>
    /// This is the value currently shown, and it is where the next tween starts, so an interrupted
    /// tween carries on from where it stopped.
    /// </summary>
    int displayedMana;

    [SerializeField] private float smoothDuration = 0.8f;
    [SerializeField] private AnimationCurve manaToIndicatorCurve = AnimationCurve.EaseInOut(0,0,1,1);

    public static ManaBar Instance;
    
    public Image image;
    public TextMeshProUGUI text;

    [Header("Overlay Indicator")]
    public RectTransform indicator;

    private Coroutine currentRoutine;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    void Start()
    {
        GameManager.Instance.OnManaChanged += UpdateManaBar;
        displayedMana = GameManager.Instance.CurrentMana;
        UpdateVisual(displayedMana, GameManager.Instance.MaxMana);
    }

    void UpdateManaBar(int current, int max)
    {
        if (currentRoutine != null)
            StopCoroutine(currentRoutine);

        currentRoutine = StartCoroutine(SmoothManaChange(current, max));
    }

    private IEnumerator SmoothManaChange(int targetMana, int maxMana)
    {
        int startMana = displayedMana;
        float elapsed = 0f;

        while (elapsed < smoothDuration)
        {
            elapsed += Time.deltaTime;

            float t = elapsed / smoothDuration;
            // SmoothStep clamps t, so overshooting elapsed on the last frame still gives 1.
            float smoothT = Mathf.SmoothStep(0f, 1f, t);

            displayedMana = Mathf.RoundToInt(Mathf.Lerp(startMana, targetMana, smoothT));

            UpdateVisual(displayedMana, maxMana);

            yield return null;
        }

        // After the loop the value snaps to the exact target.
        displayedMana = targetMana;
        UpdateVisual(displayedMana, maxMana);
    }

    private void UpdateVisual(int current, int max)
    {
        // Example: 30 of 120 gives t = 0.25, and the curve is fed 0.75, so the indicator moves
        // toward indicatorEmptyX as mana drains.
        float t = Mathf.Clamp01((float)current / max);

        // 1) Fill
        image.fillAmount = t; // t=1 når mana är full, t=0 när tomt

        // 2) Text
        text.text = current + "/" + max;

        // 3) Indicator: interpolation via kurva mellan fulla->tomma X
        float progress = manaToIndicatorCurve.Evaluate(1f - t);
        float x = Mathf.Lerp(indicatorFullX, indicatorEmptyX, progress);
        var pos = indicator.anchoredPosition;
        pos.x = x;
        indicator.anchoredPosition = pos;

    }
}
