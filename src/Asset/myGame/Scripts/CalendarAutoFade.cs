/*
 * Shows a calendar panel through its CanvasGroup at each turn start, then fades it out after a
 * delay; hovering keeps it shown while the game is idle and no command is active. One coroutine
 * handle, fadeRoutine, holds either the wait or the fade, and each new show or fade stops the
 * previous one first, so two fades never fight over alpha. Alpha, raycast blocking and
 * interactability change together through SetAlpha.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class CalendarAutoFade : MonoBehaviour,
    IPointerEnterHandler, IPointerExitHandler
{
    [Header("Timings")]
    [SerializeField] private float showDuration = 1.5f;
    [SerializeField] private float fadeDuration = 0.4f;

    [Header("Alpha")]
    [SerializeField] private float visibleAlpha = 1f;
    [SerializeField] private float hiddenAlpha = 0f;

    private CanvasGroup canvasGroup;
    private Coroutine fadeRoutine;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // Starts hidden and non-interactive until the first turn start or hover.
        HideImmediate();
    }

    // appelé par TurnManager au début du tour
    public void ShowAtTurnStart()
    {
        ShowImmediate();

        if (fadeRoutine != null)
            StopCoroutine(fadeRoutine);

        // Restarts the countdown: a second call within showDuration pushes the fade back by the
        // full delay.
        fadeRoutine = StartCoroutine(AutoFadeOut());
    }

    private IEnumerator AutoFadeOut()
    {
        yield return new WaitForSeconds(showDuration);
        FadeTo(hiddenAlpha);
    }

    // rester visible si pointer dessus
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!CanReveal()) return;
        if (fadeRoutine != null)
            StopCoroutine(fadeRoutine);
        ShowImmediate();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!CanReveal()) return;
        FadeTo(hiddenAlpha);
    }

    /* ---------------- internals ---------------- */

    private void ShowImmediate()
    {
        SetAlpha(visibleAlpha, true);
    }

    private void HideImmediate()
    {
        SetAlpha(hiddenAlpha, false);
    }

    private void FadeTo(float target)
    {
        if (fadeRoutine != null)
            StopCoroutine(fadeRoutine);

        fadeRoutine = StartCoroutine(FadeRoutine(target));
    }

    private IEnumerator FadeRoutine(float target)
    {
        float start = canvasGroup.alpha;
        float t = 0f;
        // Targets above 0.05 count as shown, so with hiddenAlpha 0 a fade out ends
        // non-interactive.
        bool willBeVisible = target > 0.05f;

        // état interactif à l'avance
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;

        // Example: with fadeDuration 0.4 and 0.1 s frames, alpha moves 25%, 50%, 75% and 100% of
        // the way; Lerp clamps any overshoot, and a duration of 0 skips straight to the final
        // SetAlpha.
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(start, target, t / fadeDuration);
            yield return null;
        }

        SetAlpha(target, willBeVisible);
    }

    private void SetAlpha(float a, bool visible)
    {
        canvasGroup.alpha = a;
        canvasGroup.blocksRaycasts = visible;
        canvasGroup.interactable = visible;
    }

    /// <summary>
    /// Hover reveals only when a GameManager exists, its state is Idle and the ActionManager, if
    /// any, has no current command.
    /// </summary>
    private bool CanReveal()
    {
        if (GameManager.Instance == null)
            return false;

        if (GameManager.Instance.gameState != GameState.Idle)
            return false;

        if (ActionManager.Instance != null &&
            ActionManager.Instance.CurrentCommand != null)
            return false;

        return true;
    }
}
