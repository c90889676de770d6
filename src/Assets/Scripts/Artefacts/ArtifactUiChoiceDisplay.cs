/*
 * Shows one selectable artifact offer: its localized name, a tooltip on hover, and a larger
 * outlined look when selected. Unless clickable is off, a click is forwarded either to the
 * first-choice manager or to the regular choice manager, depending on firstTime.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class ArtifactUiChoiceDisplay : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ILocalizedUI
{
    [SerializeField]
    private TextMeshProUGUI displayText;
    [SerializeField]
    private ArtifactData artifactData;
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Outline outline;
    public bool clickable = true;

    public bool destroyArtifact;
    public bool firstTime;

    public ArtifactData Data => artifactData;

    private void Awake()
    {
        if (backgroundImage == null) backgroundImage = GetComponent<Image>();
        if (outline == null) outline = GetComponent<Outline>();
    }

    public void SetUp(ArtifactData data)
    {
        artifactData = data;
        // RefreshLocalizedTexts does not check displayText itself, so this guard is what lets
        // SetUp run on a choice that has no text.
        if (displayText != null) RefreshLocalizedTexts();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        string tooltip = ArtifactTooltipFormatter.Format(artifactData);
        // The tooltip string is built even when no tooltip manager exists; only showing it is
        // guarded.
        if (SimpleTooltipManager.Instance != null)
            SimpleTooltipManager.Instance.ShowRawTooltip(tooltip);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SimpleTooltipManager.Instance.HideTooltip();
    }

    public void SetSelected(bool selected)
    {
        // A 5% enlargement plus the outline marks the selection. The outline must be assigned or
        // found in Awake.
        transform.localScale = selected ? Vector3.one * 1.05f : Vector3.one;
        outline.enabled = selected;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!clickable) return;

        // The same component serves both choice screens. firstTime picks which singleton receives
        // the click, so it must match the screen this choice belongs to.
        if (firstTime)
        {
            ArtifactChoiceFirstManager.Instance.OnChoiceClicked(this);
        }
        else
        {
            ArtifactChoiceManager.Instance.OnChoiceClicked(this);
        }
    }

    public void RefreshLocalizedTexts()
    {
        var nameKey = $"artifact.{artifactData.id}.name";
        var locName = LocalizationSettings.StringDatabase.GetLocalizedString("decrees", nameKey);
        displayText.text = locName;
    }
}
