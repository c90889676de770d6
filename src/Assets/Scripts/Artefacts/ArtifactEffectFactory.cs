/*
 * Maps each artifact identifier to one effect instance, built once when the class is first used.
 * Get hands callers that shared instance, whose Apply writes the artifact's numbers into an
 * ArtifactContext, and returns null for identifiers with no entry. Every lookup of the same
 * identifier returns the same object. The effects shown keep no fields, so the ArtifactData passed
 * to Apply is the only thing that changes the result.
 */
using System.Collections.Generic;

public static class ArtifactEffectFactory
{
    /// <summary>
    /// A duplicate key makes this collection initializer throw ArgumentException. That breaks the
    /// class's static initialization, and any later access fails with TypeInitializationException,
    /// so each identifier may appear only once. A new artifact needs its entry here; without one,
    /// Get returns null for it.
    /// </summary>
    static Dictionary<ArtifactId, IArtifactEffect> map = new Dictionary<ArtifactId, IArtifactEffect>
    {
        { ArtifactId.HouseBaseIncome, new HouseBaseIncomeEffect() },
        { ArtifactId.ResourceL1Multiplier, new RessourceL1MultiplierEffect() },
        { ArtifactId.ResourceL2Multiplier, new RessourceL2MultiplierEffect() },
        { ArtifactId.ResourceL3Multiplier, new RessourceL3MultiplierEffect() },
        { ArtifactId.ResourceL4Multiplier, new RessourceL4MultiplierEffect() },
        { ArtifactId.HousesAdjacentWater, new HouseAdjacentWaterBonusEffect() },
        { ArtifactId.HouseAdjacentEmpowered, new HouseAdjacentEmpowerBonusEffect() },
        { ArtifactId.HouseAdjacentCursed, new HouseAdjacentCursedBonusEffect() },
        { ArtifactId.HouseFullySurrounded, new HouseFullySurroundedBonusEffect() },
        { ArtifactId.HouseNotAdjacentToHouse, new HouseNotAdjacentToHouseBonusEffect() },
        { ArtifactId.HouseNotOnPlain, new HouseNotOnPlainBonusEffect() },
        { ArtifactId.HouseDeckEmpty, new HouseIncomeIfDeckEmptyEffect() },
        { ArtifactId.HouseBuiltAfterTurn3, new HouseBuiltAfterTurn3BonusEffect() },
        { ArtifactId.HouseFullDiscard, new HouseFullDiscardBonusEffect() },
        { ArtifactId.HouseNoFrozen, new HouseNoFrozenBonusEffect() },
        { ArtifactId.ActionMoveFreeChance, new ActionMoveFreeChanceEffect() },
        { ArtifactId.ActionRerollFreeChance, new ActionRerollFreeChanceEffect() },
        { ArtifactId.GameplayCursedActAsEmpower, new GameplayCursedActAsEmpowerEffect() },
        { ArtifactId.HouseSameLine, new HouseSameLineEffect() },
        { ArtifactId.HousesAdjacentWaterForest, new HousesAdjacentWaterForestEffect() },
        { ArtifactId.ExtraDrawPerTurn, new ExtraCardEffect() },
        { ArtifactId.ExtraDrawIfNoDiscard, new ExtraCardNoDiscardEffect() },
        { ArtifactId.TaxGlobalReduction, new TaxGlobalReduction() },
        { ArtifactId.TaxPerDiscard, new TaxReductionByDiscardEffect() },
        { ArtifactId.TaxReducingByExploration, new TaxReducingByExplorationEffect() },
        { ArtifactId.HouseBestRow, new HouseBestRowBonusEffect() },
        { ArtifactId.HouseIncomeExploration, new HouseIncomeExplorationEffect() },
        { ArtifactId.House6CarrotInputs_x10, new House6CarrotInputs_x10Effect() },
        {ArtifactId.HouseGoldenRatioAll, new HouseGoldenRatioAllEffect()},
        { ArtifactId.HouseAdjacentMultiplesBiomes, new HouseAdjacentMultiplesBiomesEffect() },
        { ArtifactId.HouseAllTier4Buildings, new HouseAllTier4BuildingsEffect() },
        { ArtifactId.IllegalAging, new IllegalAgingEffect() },
        { ArtifactId.SameActionBonus, new SameActionBonusEffect() },
        { ArtifactId.FreeRerollNoFreeze, new FreeRerollNoFreezeEffect() },
        { ArtifactId.TaxDelay, new TaxDelayEffect() },
        { ArtifactId.ExplorationDoubleRevealButCursed, new ExplorationDoubleRevealButCursedEffect() },
     { ArtifactId.IgnorePlacementRules, new IgnorePlacementRulesEffect() },
        { ArtifactId.YearlyRandomFreeActionWithRandomBlockedAction, new YearlyRandomFreeActionWithRandomBlockedActionEffect() },
    };

    /// <summary>
    /// Callers must check for null before calling Apply, because an identifier missing from the
    /// table above yields no effect.
    /// </summary>
    public static IArtifactEffect Get(ArtifactId id)
    {
        // TryGetValue avoids the KeyNotFoundException that the indexer would throw for an unmapped
        // identifier.
        return map.TryGetValue(id, out var effect) ? effect : null;
    }
}
