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
        ApplySavedVolume("Master");
        ApplySavedVolume("Music");
        ApplySavedVolume("UI");
        ApplySavedVolume("SFX");
    }

    void ApplySavedVolume(string param)
    {
        float value = Mathf.Log10(Mathf.Clamp(PlayerPrefs.GetFloat(param, 0.5f), 0.001f, 1f)) * 20;
        audioMixer.SetFloat(param, value);
    }
}
