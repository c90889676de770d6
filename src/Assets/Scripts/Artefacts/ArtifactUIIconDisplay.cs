/*
 * Shows one artifact as an icon: its localized name as text, a tooltip from
 * ArtifactTooltipFormatter while the pointer is over it, and a temporary yellow background flash.
 * The background colour captured in Awake is the resting colour. Both ResetVisual and the end of a
 * flash restore it, and only one flash coroutine is kept running at a time.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class ArtifactUIIconDisplay : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ILocalizedUI
{
    [SerializeField] private TextMeshProUGUI displayText;
    [SerializeField] private ArtifactData artifactData;
    [SerializeField] private Image backgroundImage;

    private Color _baseColor;
    private Coroutine _flashRoutine;

    public ArtifactData Data => artifactData;

    private void Awake()
    {
        if (backgroundImage == null)
            backgroundImage = GetComponent<Image>();

        // Captured once, so every reset returns to the colour the image had at Awake.
        _baseColor = backgroundImage != null ? backgroundImage.color : Color.white;
    }

    public void SetUp(ArtifactData data)
    {
        artifactData = data;
        RefreshLocalizedTexts();
        ResetVisual();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.ShowRawTooltip(ArtifactTooltipFormatter.Format(artifactData));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.HideTooltip();
    }

    public void ResetVisual()
    {
        if (_flashRoutine != null)
        {
            StopCoroutine(_flashRoutine);
            _flashRoutine = null;
        }

        if (backgroundImage != null)
            backgroundImage.color = _baseColor;
    }

    public void HighlightForSeconds(float duration = 2f)
    {
        if (backgroundImage == null) return;

        // Stopping the running flash first restarts the timer. Repeated highlights therefore
        // extend the yellow instead of an earlier flash ending it early.
        if (_flashRoutine != null)
            StopCoroutine(_flashRoutine);

        _flashRoutine = StartCoroutine(HighlightRoutine(duration));
    }

    private IEnumerator HighlightRoutine(float duration)
    {
        if (backgroundImage == null) yield break;

        backgroundImage.color = Color.yellow;
        yield return new WaitForSeconds(duration);
        backgroundImage.color = _baseColor;
        // Cleared so a later ResetVisual or highlight does not try to stop a coroutine that has
        // already finished.
        _flashRoutine = null;
    }

    public void RefreshLocalizedTexts()
    {
        // Requires artifactData to be set, through SetUp or the inspector, before this is called.
        var nameKey = $"artifact.{artifactData.id}.name";
        var locName = LocalizationSettings.StringDatabase.GetLocalizedString("decrees", nameKey);
        displayText.text = locName;
    }
}
