/*
 * Two plain data structs describe how a gold income was reached. GoldBreakdown holds the base
 * income, each multiplier, the gold from each resource level, the artifacts used and the final
 * sum. Its list of ProviderGoldLine entries gives, for each provider, the resource, level, base
 * gold, multiplier, result and note.
 */
using System.Collections.Generic;

public struct GoldBreakdown
{
    /// <summary>
    /// Both lists are null in a default struct until something fills them.
    /// </summary>
    public List<ArtifactId> usedArtifacts;
    public List<ProviderGoldLine> providerLines;

    public int baseIncome;
    public float empowerMultiplier;

    /// <summary>
    /// A default struct leaves every multiplier at 0, not at a neutral 1.
    /// </summary>
    public float resourceLevel1Multiplier;
    public float resourceLevel2Multiplier;
    public float resourceLevel3Multiplier;
    public float resourceLevel4Multiplier;

    public int resourceLevel1Gold;
    public int resourceLevel2Gold;
    public int resourceLevel3Gold;
    public int resourceLevel4Gold;

    public float adjacentWaterMultiplier;
    public float adjacentEmpowerMultiplier;
    public float adjacentCursedMultiplier;
    public float fullySurroundedMultiplier;
    public float notAdjacentToHouseMultiplier;
    public float notOnPlainMultiplier;
    public float houseSixCarrotInputsIncomeMultiplier;
    public float houseGoldenRatioAllMultiplier;
    public float houseAdjacentMultiplesBiomesMultiplier;
    public float houseOnSameLineMultiplier;
    public float houseOnBestRowMultiplier;
    public float adjacentWaterForestMultiplier;
    public float builtAfterTurn3Multiplier;
    public float allTier4BuildingsMultiplier;
    public float noFrozenMultiplier;
    public float houseIncomeBonusFromExploration;

    public int finalGoldIncome;
}

public struct ProviderGoldLine
{
    public string provider;
    public string resource;
    public int level;
    public int baseGold;
    public float multiplier;
    public int finalGold;
    public string note;
}
