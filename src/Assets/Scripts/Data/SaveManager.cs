/*
 * Keeps one autosave of year, turn, gold and mana as indented JSON in the persistent data folder,
 * and can check for, read or delete it. GameSession holds static flags that other code can set to
 * ask for the autosave to be restored. Save stamps the UTC time, then writes the file.
 */
using UnityEngine;
using System;
using System.IO;

public static class GameSession
{
    public static bool ShouldLoadAutosave = false;
    public static string LoadReason = "";
}

[Serializable]
public class SaveData
{
    public int version = 1;

    public int year = 1;
    public int currentNumberTurn;

    public int gold;
    public int currentMana;
    public int maxMana;

    public string savedAtUtc;
}

public static class SaveManager
{
    private const string FileName = "autosave.json";
    private static string SavePath => Path.Combine(Application.persistentDataPath, FileName);

    public static bool Exists() => File.Exists(SavePath);

    public static void Save(SaveData data)
    {
        data.savedAtUtc = DateTime.UtcNow.ToString("O");

        string json = JsonUtility.ToJson(data, true);
        // Writing to a side file first leaves the previous autosave untouched if the write fails
        // part way.
        string tmp = SavePath + ".tmp";

        File.WriteAllText(tmp, json);

        // Atomic-ish replace
        if (File.Exists(SavePath))
            File.Replace(tmp, SavePath, null);
        else
            File.Move(tmp, SavePath);

        Debug.Log($"[Save] year={data.year} currentNumberTurn={data.currentNumberTurn} -> {SavePath}");
    }

    public static bool TryLoad(out SaveData data)
    {
        data = null;
        if (!File.Exists(SavePath)) return false;

        try
        {
            string json = File.ReadAllText(SavePath);
            data = JsonUtility.FromJson<SaveData>(json);
            return data != null;
        }
        catch (Exception e)
        {
            // Unreadable or malformed files are logged and reported as no save, and the file stays
            // on disk.
            Debug.LogWarning($"[Save] Load failed: {e.Message}");
            return false;
        }
    }

    public static void Delete()
    {
        if (File.Exists(SavePath))
            File.Delete(SavePath);
    }
}
