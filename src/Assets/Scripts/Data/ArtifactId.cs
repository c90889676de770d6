/// <summary>
/// Names every decree the game knows, grouped by what it touches: house income, resource levels,
/// actions and cards, map and exploration, taxes, and one-shot gains. None comes first, so a
/// default value names no decree. GameAssets makes data for most ids but leaves out HouseDeckEmpty,
/// HouseFullDiscard, ActionMoveFreeChance, ActionRerollFreeChance, ExtraDrawPerTurn,
/// ExtraDrawIfNoDiscard and TaxPerDiscard. Values follow declaration order, so inserting an id
/// shifts the number of every later one.
/// </summary>
public enum ArtifactId
{
    None,

    // House income
    HouseBaseIncome,
    HousesAdjacentWater,
    HousesAdjacentWaterForest,
    HouseAdjacentEmpowered,
    HouseAdjacentCursed,
    HouseAdjacentMultiplesBiomes,
    HouseFullySurrounded,
    HouseNotAdjacentToHouse,
    HouseNotOnPlain,
    HouseSameLine,
    HouseBestRow,
    HouseGoldenRatioAll,
    HouseAllTier4Buildings,
    House6CarrotInputs_x10,
    HouseBuiltAfterTurn3,
    HouseDeckEmpty,
    HouseFullDiscard,
    HouseNoFrozen,
    HouseIncomeExploration,

    // Resources
    ResourceL1Multiplier,
    ResourceL2Multiplier,
    ResourceL3Multiplier,
    ResourceL4Multiplier,
    IllegalAging,

    // Actions and cards
    ActionMoveFreeChance,
    ActionRerollFreeChance,
    SameActionBonus,
    YearlyRandomFreeActionWithRandomBlockedAction,
    FreeRerollNoFreeze,
    ExtraDrawPerTurn,
    ExtraDrawIfNoDiscard,

    // Map and exploration
    GameplayCursedActAsEmpower,
    IgnorePlacementRules,
    ExplorationDoubleRevealButCursed,

    // Taxes
    TaxGlobalReduction,
    TaxPerDiscard,
    TaxReducingByExploration,
    TaxDelay,

    // Gains and one-shots
    GainHouseImmediateGoldLoss,
    GainHouseMapCursed,
    GainHouseRandomArtifacts,
    GainHouseOnExploration,
    ArtifactCapPlus2,
    Next3ArtifactGainsPlus1Choice,
    ExtraYearPocketWatch
}
