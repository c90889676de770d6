/*
 * Builds a rich-text summary of one gold income figure from a GoldBreakdown: a header, the base
 * income, per-provider lines, a subtotal, any multipliers above 1 and the final total. Format
 * writes the sections in that order, separated by dash lines. It calls AppendProviderLine for each
 * provider entry and AppendMultiplier for each multiplier field. Most labels are looked up in
 * Unity Localization string tables, while a few are written inline in English.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Localization.Settings;

public static class GoldBreakdownFormatter
{
    public static string Format(GoldBreakdown b)
    {
        StringBuilder sb = new StringBuilder();

        // --- Header
        sb.AppendLine($"<b><size=125%>{LocalizationSettings.StringDatabase.GetLocalizedString("gold_breakdown", "gold_breakdown_title")}</size></b>");
        sb.AppendLine("------------");
        

        int baseGold = GameManager.Instance.baseIncome;
        // This is how far this breakdown's base income exceeds the global base; for example, 12
        // against a global 10 gives 2.
        int extraGold = b.baseIncome - baseGold;

        // With nothing added, only the global base value is printed; otherwise the line shows the
        // sum, such as "10 + 2 = 12 G".
        if (extraGold <= 0)
        {
            sb.AppendLine($"• {LocalizationSettings.StringDatabase.GetLocalizedString("gold_breakdown", "gold_breakdown_base_income")} {"<b>"}{baseGold} G{"</b>"}");
        }
        else
        {
            sb.AppendLine($"• Base income: <b>{baseGold} + {extraGold} = {b.baseIncome} G</b>");
        }

        // --- Detailed provider lines
        if (b.providerLines != null && b.providerLines.Count > 0)
        {
            sb.AppendLine("------------");
            sb.AppendLine($"<b>{LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "gold_breakdown_providers")}</b>");
            foreach (var p in b.providerLines)
                AppendProviderLine(sb, p);
        }

        // --- Optional subtotal (Base + Resource Buildings)
        int subtotal = b.baseIncome 
                       + b.resourceLevel1Gold
                       + b.resourceLevel2Gold
                       + b.resourceLevel3Gold
                       + b.resourceLevel4Gold;
        // The subtotal adds the base income to the four resource-level gold amounts, and the
        // section is skipped when that sum is zero or less.
        if (subtotal > 0)
        {
            sb.AppendLine("------------");
            sb.AppendLine($"{LocalizationSettings.StringDatabase.GetLocalizedString("gold_breakdown", "gold_breakdown_subtotal")}: {"<b>"}{subtotal} G{"</b>"}");
        }

        
        // Each multiplier is printed only when it is greater than 1, so multipliers of exactly 1
        // or below produce no line.
        sb.AppendLine("------------");
        // --- Multipliers
        AppendMultiplier(sb, $"gold_breakdown_empowered_tile", b.empowerMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_adjacent_water", b.adjacentWaterMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_adjacent_water_forest", b.adjacentWaterForestMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_adjacent_empowered", b.adjacentEmpowerMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_adjacent_cursed", b.adjacentCursedMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_fully_surrounded", b.fullySurroundedMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_no_adjacent_house", b.notAdjacentToHouseMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_not_on_plain", b.notOnPlainMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_same_line", b.houseOnSameLineMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_best_row", b.houseOnBestRowMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_six_carrot_soup", b.houseSixCarrotInputsIncomeMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_golden_ratio_all", b.houseGoldenRatioAllMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_adjacent_multiples_biomes_multiplier", b.houseAdjacentMultiplesBiomesMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_all_tier_4_buildings", b.allTier4BuildingsMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_built_after_turn3", b.builtAfterTurn3Multiplier);
        AppendMultiplier(sb, $"gold_breakdown_no_frozen", b.noFrozenMultiplier);
        AppendMultiplier(sb, $"gold_breakdown_explore_bonus", b.houseIncomeBonusFromExploration);

        sb.AppendLine("------------");
        // The total is the breakdown's own finalGoldIncome, not a sum of the lines printed above.
        sb.AppendLine($"<size=130%><b>Total: {b.finalGoldIncome} G</b></size>");
        return sb.ToString();
    }

    /// <summary>
    /// Writes "provider -&gt; resource" and adds a level tag only for levels above zero.
    /// </summary>
    private static void AppendProviderLine(StringBuilder sb, ProviderGoldLine line)
    {
        sb.Append("• ");
        sb.Append($"{line.provider} -> {line.resource}");

        if (line.level > 0)
            sb.Append($" (L{line.level})");

        // The approximate comparison keeps float noise, such as 1.0000001, from being shown as a
        // multiplier.
        bool hasMult = !Mathf.Approximately(line.multiplier, 1f);
        bool hasNote = !string.IsNullOrWhiteSpace(line.note);

        // With no multiplier and no note, only the base gold is shown, because the final amount
        // would add nothing.
        if (!hasMult && !hasNote)
        {
            sb.AppendLine($": <b>{line.baseGold} G</b>");
            return;
        }

        // Always show what we are building: base -> multipliers -> final
        sb.Append($": <b>{line.baseGold} G</b>");
        if (hasMult)
            sb.Append($" x{line.multiplier:F2}");

        // The final value comes from the line itself and is not computed here, so "10 G x1.50 = 15
        // G" relies on finalGold being 15.
        sb.Append($" = <b>{line.finalGold} G</b>");

        if (hasNote)
            sb.Append($" <color=#AAAAAA>({line.note})</color>");

        sb.AppendLine();
    }


    /// <summary>
    /// The label is a key in the gold_breakdown table, and the multiplier is shown with two
    /// decimals, such as x1.25.
    /// </summary>
    private static void AppendMultiplier(StringBuilder sb, string label, float mult)
    {
        if (mult > 1f)
        {
            sb.AppendLine($"• {LocalizationSettings.StringDatabase.GetLocalizedString("gold_breakdown", label)}: <b>x{mult:F2}</b>");
        }
    }
}
