/*
 * Keeps a slider in sync with a stored gold animation speed setting. When enabled, it shows the
 * saved value (default 1) without firing slider events and then writes it back.
 * ApplyAnimationSpeed, which UI can also call, only saves the slider value.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldAnimationSpeedController : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private Slider animationSpeedSlider;

    private const string PREF_KEY = "GoldGainAnimationSpeed";

    private void OnEnable()
    {
        LoadSliderFromPrefs();
        ApplyAnimationSpeed();
    }

    public void ApplyAnimationSpeed()
    {
        SavePlayerPrefs();
    }

    private void LoadSliderFromPrefs()
    {
        float savedSpeed = PlayerPrefs.GetFloat(PREF_KEY, 1f);
        animationSpeedSlider.SetValueWithoutNotify(savedSpeed);
    }

    private void SavePlayerPrefs()
    {
        Debug.Log("SavePlayerPrefs : " + animationSpeedSlider.value);
        PlayerPrefs.SetFloat(PREF_KEY, animationSpeedSlider.value);
        PlayerPrefs.Save();
    }
}
