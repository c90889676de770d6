/*
 * Links four sliders to the mixer's Master, Music, UI and SFX exposed parameters. When enabled, it
 * loads the saved linear values without triggering slider callbacks, then applies and saves them.
 * ApplyVolumes converts each slider to decibels and writes all four values back to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeController : MonoBehaviour
{
    public AudioMixer audioMixer;
    public Slider masterSlider;
    public Slider musicSlider;
    public Slider uiSlider;
    public Slider sfxSlider;


    private void OnEnable()
    {
        LoadSlidersFromPrefs();
        ApplyVolumes();
    }


    private void LoadSlidersFromPrefs()
    {
        masterSlider.SetValueWithoutNotify(PlayerPrefs.GetFloat("Master", 0.25f));
        sfxSlider.SetValueWithoutNotify(PlayerPrefs.GetFloat("SFX", 0.4f));
        musicSlider.SetValueWithoutNotify(PlayerPrefs.GetFloat("Music", 0.7f));
        uiSlider.SetValueWithoutNotify(PlayerPrefs.GetFloat("UI", 0.25f));
    }

    public void ApplyVolumes()
    {
        SetVolume("Master", masterSlider.value);
        SetVolume("Music", musicSlider.value);
        SetVolume("UI", uiSlider.value);
        SetVolume("SFX", sfxSlider.value);
        SavePlayerPrefs();
    }

    private void SavePlayerPrefs()
    {
        PlayerPrefs.SetFloat("Master", masterSlider.value);
        PlayerPrefs.SetFloat("Music", musicSlider.value);
        PlayerPrefs.SetFloat("SFX", sfxSlider.value);
        PlayerPrefs.SetFloat("UI", uiSlider.value);
        PlayerPrefs.Save();
    }
    private void SetVolume(string exposedParam, float sliderValue)
    {
        // This is the same mapping SettingsLoader uses: 1 gives 0 dB, 0.5 about -6 dB, and 0 is
        // floored to -60 dB.
        float dB = Mathf.Log10(Mathf.Clamp(sliderValue, 0.001f, 1f)) * 20;
        audioMixer.SetFloat(exposedParam, dB);
    }
}
