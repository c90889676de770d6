/*
 * Builds rich-text tooltip strings for artifacts. The tooltip has a bold name and then optional
 * condition, trigger, effect and malus lines, each looked up by keys derived from the artifact
 * identifier. Missing translations become empty strings, so a section is dropped or falls back to
 * the raw enum name. Placeholder tokens in the condition, effect and malus texts are replaced with
 * the artifact's own numbers and with live map and turn values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Localization.Settings;

public static class ArtifactTooltipFormatter
{
    private const string UI_TABLE = "general_ui";
    private const string DECREES_TABLE = "decrees";

    public static string Format(ArtifactData data)
    {
        if (data == null)
            return "";

        StringBuilder sb = new StringBuilder();

        // -------- Titre --------
        string idName = data.id.ToString();
        string name = GetLocalizedOrEmpty(DECREES_TABLE, $"artifact.{idName}.name");
        // Falls back to the enum name when the name key has no translation, so the title line is
        // never blank.
        sb.AppendLine($"<b>{(string.IsNullOrEmpty(name) ? idName : name)}</b>");
        sb.AppendLine();

        // -------- Condition (optionnelle) --------
        string condRaw = GetLocalizedOrEmpty(DECREES_TABLE, $"artifact.{idName}.condition");
        // The whole condition line is skipped when no condition text exists.
        if (!string.IsNullOrWhiteSpace(condRaw))
        {
            string condLabel = GetLocalizedOrEmpty(UI_TABLE, "ui.artifact.condition"); // pas obligé
            sb.AppendLine($"<b><color=#AAAAAA>{condLabel}:</color></b> {FormatText(condRaw, data)}");
        }

        // -------- Quand --------
        string whenLabel = GetLocalizedOrEmpty(UI_TABLE, "ui.artifact.when");
        string trigger = FormatTrigger(data.trigger);
        // FormatTrigger returns the enum name when no translation exists, so this line appears
        // whenever the trigger's name is non-empty.
        if (!string.IsNullOrEmpty(trigger))
            sb.AppendLine($"<b><color=#FFD700>{whenLabel}:</color></b> {trigger}");

        // -------- Effet --------
        string effRaw = GetLocalizedOrEmpty(DECREES_TABLE, $"artifact.{idName}.effect");
        if (!string.IsNullOrWhiteSpace(effRaw))
            sb.AppendLine($"<color=#4CAF50>+ {FormatText(effRaw, data)}</color>");

        // -------- Malus --------
        string malusRaw = GetLocalizedOrEmpty(DECREES_TABLE, $"artifact.{idName}.malus");
        if (!string.IsNullOrWhiteSpace(malusRaw))
            sb.AppendLine($"<color=#E53935>- {FormatText(malusRaw, data)}</color>");

        return sb.ToString();
    }

    /// <summary>
    /// Turns Unity's missing-translation results into an empty string, which the callers above test
    /// for. Whitespace, the key echoed back and a "No translation found" message are all treated as
    /// missing.
    /// </summary>
    private static string GetLocalizedOrEmpty(string table, string key)
    {
        // Avec clé manquante, Unity renvoie souvent la clé ou un message "No translation..."
        var s = LocalizationSettings.StringDatabase.GetLocalizedString(table, key);

        if (string.IsNullOrWhiteSpace(s)) return "";
        if (s == key) return "";
        if (s.StartsWith("No translation found")) return "";
        return s;
    }

    public static string FormatTrigger(ArtifactTrigger trigger)
    {
        string key = $"artifact.trigger.{trigger}";
        string localized = GetLocalizedOrEmpty(UI_TABLE, key);

        return string.IsNullOrEmpty(localized) ? trigger.ToString() : localized;
    }

    private static string FormatText(string raw, ArtifactData data)
    {
        if (string.IsNullOrEmpty(raw)) return "";
        string s = raw;

        // Token map: { "{value}", "12" } etc.
        var tokens = BuildTokenMap(data);
        // Tokens are replaced one by one with plain string Replace. A token that is absent from
        // the map stays in the text as written, for example {year} when no TurnManager exists.
        foreach (var kv in tokens)
            s = s.Replace(kv.Key, kv.Value);

        return s;
    }

    private static Dictionary<string, string> BuildTokenMap(ArtifactData data)
    {
        var dict = new Dictionary<string, string>();

        // Données artefact
        dict["{value}"] = FormatNumberSmart(data.value);
        dict["{value2}"] = FormatNumberSmart(data.value2);
        dict["{max}"] = FormatNumberSmart(data.maxValue);

        dict["{rarity}"] = data.rarity.ToString();

        // Live values are added only when the singleton exists, so tooltips can still be formatted
        // when no map is loaded.
        if (MapManager.Instance != null)
        {
            dict["{explored_total}"] = MapManager.Instance.TotalRevealedTiles.ToString();
            dict["{explored_this_year}"] = MapManager.Instance.RevealedTilesThisYear.ToString();
        }

        if (TurnManager.Instance != null)
        {
            dict["{year}"] = TurnManager.Instance.year.ToString();
            dict["{tax}"] = TurnManager.Instance.EffectiveTaxes.ToString();
        }

        return dict;
    }

    /// <summary>
    /// Prints near-integers without decimals and other values with up to two decimals in the
    /// invariant culture: 3.00001 gives "3", 1.5 gives "1.5" and 1.256 gives "1.26".
    /// </summary>
    private static string FormatNumberSmart(float v)
    {
        if (Mathf.Abs(v - Mathf.Round(v)) < 0.0001f)
            return Mathf.RoundToInt(v).ToString();

        return v.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
