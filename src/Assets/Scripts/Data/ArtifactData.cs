using System;
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using UnityEngine;

/// <summary>
/// Scratch record that owned artifact effects fill on each BuildContext. Multipliers default to 1,
/// and reductions, steps and caps default to 0. These neutral values are what the readers test for.
/// Constructing one reads GameManager.Instance.
/// </summary>
[Serializable]
public class ArtifactContext
{
    // Used artifact for LabUI
    public List<ArtifactData> usedArtifacts;
    
    // --- Valeurs contextuelles + Multiplicateurs
    public float baseHouseIncome =  GameManager.Instance.baseIncome;
    /// <summary>
    /// Defaults to 0, not 1. The effect assigns the artifact's value directly.
    /// </summary>
    public float actionMoveFreeChanceMultiplier;
    public float actionRerollFreeChanceMultiplier;
    public float resourceLevel1Multiplier = 1f;
    public float resourceLevel2Multiplier = 1f;
    public float resourceLevel3Multiplier = 1f;
    public float resourceLevel4Multiplier = 1f;
    public bool gameplayCursedActAsEmpowered = false;
    public bool extraDrawPerTurn = false;
    public bool extraDrawNoDiscardPerTurn = false;
    // --- Taxe / discard
    public float taxReductionPerDiscardPerCard = 0f;
    public float taxReductionPerDiscardMax = 0f;
    /// <summary>
    /// Reduction added per revealTilesPerTaxStep revealed tiles. A value of 0 disables it.
    /// </summary>
    public float taxReductionPerRevealedTile = 0f;
    /// <summary>
    /// 0 means uncapped, but the result is still clamped to 1.
    /// </summary>
    public float taxReductionPerRevealedTileMax = 0f;
    /// <summary>
    /// 0 disables the exploration tax reduction entirely.
    /// </summary>
    public int revealTilesPerTaxStep = 0;

    // --- Maison: income bonus par X tuiles révélées
    public float houseIncomePerRevealStep;
    /// <summary>
    /// Cap on the compounded multiplier, where 0 means uncapped. houseIncomePerRevealStep must
    /// exceed 1 to have any effect.
    /// </summary>
    public float houseIncomePerRevealStepMax = 0f;
    public int revealTilesPerHouseIncomeStep = 0;

    /// <summary>
    /// RecomputePersistentTaxReductionFromArtifacts sets this on TurnManager rather than adding it.
    /// </summary>
    public float taxFlatReductionFromArtifacts;
    public bool sameActionBonusEnabled;
    public int sameActionRepeatDiscount;
    public int sameActionChangePenalty;
    public bool freeFirstCarouselRerollEachTurn;
    public bool cannotFreezeCards;
    public bool yearlyRandomFreeAction;
    public bool skipNextTax;
    public bool doubleNextTax;
    public int explorationRevealCountBonus;
    public int explorationCurseEveryN;
    public bool ignorePlacementRules;
    public int cursedTilesOnInvalidPlacement;

    // --- Maisons: bonus selon le graph ---
    // Les multiplicateurs ci-dessus influent (valeur, %...)
    #region Maison - Graph effects
    public float houseAdjacentWaterBonusMultiplier = 1f;
    public float houseAdjacentEmpowerBonusMultiplier = 1f;
    public float houseAdjacentCursedBonusMultiplier = 1f;
    public float houseFullySurroundedBonusMultiplier = 1f;
    public float houseNotAdjacentToHouseBonusMultiplier = 1f;
    public float houseNotOnPlainBonusMultiplier = 1f;
    public float houseOnSameLineMultiplier = 1f;
    public float houseAdjacentWaterForestMultiplier = 1f;
    public float houseBestRowIncomeBonusMultiplier = 1f;
    public float houseSixCarrotInputsIncomeMultiplier = 1f;
    public float houseAllTier4BuildingsMultiplier = 1f;
    public float houseBuiltAfterTurn3BonusMultiplier = 1f;
    public float houseAdjacentMultipleBiomesIncomeMultiplier = 1f;
    public int houseAdjacentMultipleBiomesRequiredCount = 1;
    public float houseGoldenRatioAllMultiplier = 1f;
    public int houseGoldenRatioRequiredBiomeCount = 1;
    public float houseIncomeIfDeckEmptyMultiplier = 1f;
    public float houseFullDiscardMultiplier = 1f;
    public float houseNoFrozenMultiplier = 1f;
    public float illegalAgingValueMultiplier = 1f;
    #endregion
}

/// <summary>
/// Designer asset for one artifact. Its id keys ownership lookups, icons, one-shot tracking and
/// flashes.
/// </summary>
[CreateAssetMenu(fileName = "Artifact Data", menuName = "Data/ArtifactData")]
public class ArtifactData : ScriptableObject
{
    [Header("UI")]
    public ArtifactId id;
    // le nom de l'artefact
    public string displayName;
    // comment le gagner ?
    public string conditionDescription;
    // l'effet de l'artefact en résumé
    public string description;
    // effet negative
    public string malusDescription;

    /// <summary>
    /// value is read differently per id: floored for counts, rounded for tile thresholds, and as a
    /// fraction or percent for the curse share.
    /// </summary>
    [Header("GamePlay")]
    // equivalent a valeur 0/1 pour les booléens et + si value = %
    public float value;
    // valeur id 2 (si besoin pour autre chose)
    public float value2;
    // utilisé uniquement avec value = pourcentage, définit le plafond de bonus
    public float maxValue;
    // utilisé pour les artefacts avec des valeurs booléens
    public bool booleanValue;
  
    [Header("Trigger")]
    public ArtifactTrigger  trigger;
    public bool forbidFirstPick = false;
    
    // Effect from factory
    public IArtifactEffect Effect => ArtifactEffectFactory.Get(id);

    
    [Header("Rarity")]
    // probabilité
    public int rarity = 1;
    
    [Header("Loot rules")]
    public int minYear = 1;        // première apparition possible
}
