using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal dialog singleton. ShowAndWait yields until one of the two buttons is clicked.
/// </summary>
public class DialogBox : MonoBehaviour
{
    public static DialogBox Instance { get; private set; }

    [Header("UI")]
    [SerializeField] private GameObject panel;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI bodyText;
    [SerializeField] private Image icon;

    [SerializeField] private Button okButton;
    [SerializeField] private TextMeshProUGUI okButtonText;

    [SerializeField] private Button secondButton;
    [SerializeField] private TextMeshProUGUI secondButtonText;

    [SerializeField] private TMP_InputField inputField;

    private bool _clicked;
    private string _defaultOkLabel;
    public bool SecondButtonClicked { get; private set; }
    public string InputValue { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        // Starts hidden. The prefab's OK label is captured here so calls without okButtonLabel can
        // restore it.
        panel.SetActive(false);
        if (okButtonText != null)
            _defaultOkLabel = okButtonText.text;
        okButton.onClick.AddListener(OnOkClicked);
        if (secondButton != null)
            secondButton.onClick.AddListener(OnSecondClicked);
    }

    private void OnOkClicked() { SecondButtonClicked = false; _clicked = true; }
    private void OnSecondClicked() { SecondButtonClicked = true; _clicked = true; }

    public IEnumerator ShowAndWait(
        string title,
        string body,
        Sprite iconSprite = null,
        string okButtonLabel = null,
        string secondButtonLabel = null,
        string inputPlaceholder = null,
        string inputDefault = null
    )
    {
        // Reset before showing so a click from a previous dialog cannot end this wait at once.
        _clicked = false;
        SecondButtonClicked = false;
        InputValue = string.Empty;

        titleText.text = title;
        bodyText.text = body;

        if (okButtonText != null)
            okButtonText.text = string.IsNullOrEmpty(okButtonLabel) ? _defaultOkLabel : okButtonLabel;

        if (icon != null)
        {
            // The icon is hidden entirely when no sprite is given.
            icon.gameObject.SetActive(iconSprite != null);
            icon.sprite = iconSprite;
        }

        if (secondButton != null)
        {
            bool wantsSecond = !string.IsNullOrEmpty(secondButtonLabel);
            secondButton.gameObject.SetActive(wantsSecond);
            if (wantsSecond && secondButtonText != null)
                secondButtonText.text = secondButtonLabel;
        }

        if (inputField != null)
        {
            // The input appears only when a placeholder is given; inputDefault alone does not show
            // it.
            bool wantsInput = !string.IsNullOrEmpty(inputPlaceholder);
            inputField.gameObject.SetActive(wantsInput);
            if (wantsInput)
            {
                inputField.text = inputDefault ?? string.Empty;
                var ph = inputField.placeholder as TextMeshProUGUI;
                if (ph != null)
                    ph.text = inputPlaceholder;
                inputField.Select();
            }
        }

        panel.SetActive(true);
        // Waits with no timeout. Either button sets _clicked, and SecondButtonClicked tells which
        // one.
        yield return new WaitUntil(() => _clicked);
        // Capture input value BEFORE hiding (still readable). Reset to empty
        // if the field is hidden so callers can tell "no input required" vs
        // "user submitted empty string".
        if (inputField != null && inputField.gameObject.activeSelf)
            InputValue = inputField.text;
        panel.SetActive(false);
    }
}
