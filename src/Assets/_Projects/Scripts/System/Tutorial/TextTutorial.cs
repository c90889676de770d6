/*
 * Tutorial panel that fades in when it starts, shows a text with at most one directional arrow,
 * and fades out before destroying itself. Awake zeroes the alpha so the panel stays invisible
 * until Start's tween runs, and FadeOutAndDestroy removes the object only once its tween
 * completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class TextTutorial : MonoBehaviour
{
    // === Serialized fields ===
    [SerializeField] float fadeInDuration = 0.25f;
    [SerializeField] float fadeOutDuration = 0.2f;
    public Image arrowTop, arrowLeft, arrowRight, arrowDown;

    // === Private references ===
    CanvasGroup _canvasGroup;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0f;
    }

    void Start()
    {
        _canvasGroup.DOFade(1f, fadeInDuration).SetEase(Ease.OutQuad);
    }

    public void FadeOutAndDestroy()
    {
        _canvasGroup.DOFade(0f, fadeOutDuration)
            .SetEase(Ease.InQuad)
            .OnComplete(() => Destroy(gameObject));
    }

    public void SetText(string text)
    {
        GetComponentInChildren<TMPro.TextMeshProUGUI>().text = text;
    }

    /// <summary>
    /// Shows only the arrow matching the value and hides the rest; unassigned arrows are skipped.
    /// </summary>
    public void SetArrow(TutorialArrow arrow)
    {
        if (arrowTop != null)
            arrowTop.gameObject.SetActive(arrow == TutorialArrow.Top);
        if (arrowLeft != null)
            arrowLeft.gameObject.SetActive(arrow == TutorialArrow.Left);
        if (arrowRight != null)
            arrowRight.gameObject.SetActive(arrow == TutorialArrow.Right);
        if (arrowDown != null)
            arrowDown.gameObject.SetActive(arrow == TutorialArrow.Down);
    }
}
