/*
 * Applies the saved volumes to the audio mixer when the scene starts, using the same keys and
 * defaults as VolumeController.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SettingsLoader : MonoBehaviour
{
    public AudioMixer audioMixer;

    void Start()
    {
        LoadVolumes();
    }

    void LoadVolumes()
    {
        ApplySavedVolume("Master", 0.25f);
        ApplySavedVolume("Music", 0.7f);
        ApplySavedVolume("UI", 0.25f);
        ApplySavedVolume("SFX", 0.4f);
    }

    void ApplySavedVolume(string param, float defaultValue)
    {
        // Example: 0.25 becomes 20 × log10(0.25), about -12 dB; the 0.001 floor keeps the log
        // finite at -60 dB.
        float value = Mathf.Log10(Mathf.Clamp(PlayerPrefs.GetFloat(param, defaultValue), 0.001f, 1f)) * 20;
        audioMixer.SetFloat(param, value);
    }
}
