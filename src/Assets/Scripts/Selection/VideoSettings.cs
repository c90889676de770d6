/*
 * Fills the resolution and window-mode dropdowns, applies the chosen pair to the screen, and saves
 * both as indexes in PlayerPrefs. Start must fill the lists before LoadSettings runs, because the
 * saved indexes point into uniqueResolutions and the dropdown options. After applying, a coroutine
 * waits until the screen reports the new size and then asks the card carousel to reposition.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VideoSettings : MonoBehaviour
{
    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown windowModeDropdown;

    private List<Resolution> uniqueResolutions;

    void Start()
    {
        PopulateResolutions();
        PopulateWindowModes();
        LoadSettings();
    }

    void PopulateResolutions()
    {
        // Screen.resolutions can list the same size at several refresh rates; keeping only width
        // and height and applying Distinct leaves one entry per size, in first-seen order.
        uniqueResolutions = Screen.resolutions
            .Select(r => new Vector2Int(r.width, r.height))
            .Distinct()
            .Select(vec => new Resolution { width = vec.x, height = vec.y, refreshRate = 60 })
            .ToList();

        resolutionDropdown.ClearOptions();

        List<string> options = new List<string>();
        int currentResolutionIndex = 0;

        for (int i = 0; i < uniqueResolutions.Count; i++)
        {
            var res = uniqueResolutions[i];
            string option = $"{res.width} x {res.height}";
            options.Add(option);

            // If the current size is not in the list, the index stays at 0.
            if (res.width == Screen.currentResolution.width &&
                res.height == Screen.currentResolution.height)
            {
                currentResolutionIndex = i;
            }
        }

        resolutionDropdown.AddOptions(options);
        // The stored value is a position in this list, not a width and height.
        resolutionDropdown.value = PlayerPrefs.GetInt("ResolutionIndex", currentResolutionIndex);
        resolutionDropdown.RefreshShownValue();
    }

    void PopulateWindowModes()
    {
        windowModeDropdown.ClearOptions();

        windowModeDropdown.AddOptions(new List<string> { "Fullscreen", "Windowed", "Borderless" });

        int currentWindowMode = PlayerPrefs.GetInt("WindowMode", 0);
        windowModeDropdown.value = currentWindowMode;
        windowModeDropdown.RefreshShownValue();
    }

   public void ApplyGraphicsSettings()
    {
        int dropdownIndex = resolutionDropdown.value;
        // The dropdown index is used directly on uniqueResolutions, so PopulateResolutions must
        // run first.
        Resolution selectedResolution = uniqueResolutions[dropdownIndex];

        FullScreenMode selectedMode = GetSelectedFullScreenMode(windowModeDropdown.value);

        // Apply resolution and mode
        Screen.SetResolution(selectedResolution.width, selectedResolution.height, selectedMode);

        // Save settings
        PlayerPrefs.SetInt("ResolutionIndex", dropdownIndex);
        PlayerPrefs.SetInt("WindowMode", windowModeDropdown.value);
        PlayerPrefs.Save();

        // Wait until settings are applied before repositioning cards
        StartCoroutine(RepositionCardsAfterResolutionApplied(selectedResolution.width, selectedResolution.height));
    }
    private IEnumerator RepositionCardsAfterResolutionApplied(int expectedWidth, int expectedHeight)
    {
        float timeout = 3f;
        float elapsed = 0f;

        // Wait until Screen.width and Screen.height match the new resolution
        while ((Screen.width != expectedWidth || Screen.height != expectedHeight) && elapsed < timeout)
        {
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        // Possibly wait an extra frame for layout rebuild
        yield return null;

        CarouselManager.Instance?.RepositionAllCards();
    }

    FullScreenMode GetSelectedFullScreenMode(int dropdownIndex)
    {
        switch (dropdownIndex)
        {
            // The order matches the option strings added in PopulateWindowModes; any unknown index
            // falls back to windowed.
            case 0: return FullScreenMode.ExclusiveFullScreen;
            case 1: return FullScreenMode.Windowed;
            case 2: return FullScreenMode.FullScreenWindow; // Borderless
            default: return FullScreenMode.Windowed;
        }
    }

    public void LoadSettings()
    {
        // The fallback is the current dropdown value, which PopulateResolutions already set from
        // the same key, so this mostly applies it again.
        int res = PlayerPrefs.GetInt("ResolutionIndex", resolutionDropdown.value);
        resolutionDropdown.value = res;
        resolutionDropdown.RefreshShownValue();

        int mode = PlayerPrefs.GetInt("WindowMode", 0);
        windowModeDropdown.value = mode;
        windowModeDropdown.RefreshShownValue();
    }
}
