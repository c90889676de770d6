/*
 * Runs the artifact effects that react to game events rather than only setting context values:
 * acquisition, turn start, new year, tile reveals, taxes resolving and buildings starting to
 * produce. Each handler either rebuilds an ArtifactContext through ArtifactManager or scans
 * OwnedArtifacts to decide what applies. It then calls into the map, carousel, action, turn and
 * game managers. It holds the run-long state these effects need: consumed one-shot ids, the
 * Chronocracy flag, the skip and double tax flags, the leftover reveal count for tax steps, and
 * counters for random picks and bonus choices.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Its Awake runs before scripts with the default order, so Instance is set before their Awake
/// methods run.
/// </summary>
[DefaultExecutionOrder(-190)]
public class ArtifactRuntimeManager : MonoBehaviour
{
    // guard anti double-call 
    private readonly HashSet<ArtifactId> _consumedOneShots = new HashSet<ArtifactId>();
    private readonly Dictionary<ArtifactId, int> _lastAppliedStepByArtifact = new();
    public static ArtifactRuntimeManager Instance { get; private set; }
    [Header("Runtime: Random picks")]
    [SerializeField] private int randomArtifactPicksRemaining = 0;
    /// <summary>
    /// Set once the extra year has been granted, so Chronocracy fires at most once for this
    /// manager.
    /// </summary>
    bool _chronocracyConsumed;
    
    // Flags runtime (consommés au prochain tax)
    public bool skipNextTax = false;
    /// <summary>
    /// Armed by OnTaxesResolved after a skipped tax and cleared after the next normal one.
    /// </summary>
    public bool doubleNextTax = false;
    /// <summary>
    /// Holds the reveals left over after whole tax steps; it carries between
    /// ApplyRevealTaxReduction calls and is zeroed by OnNewYear.
    /// </summary>
    [SerializeField] int _taxRevealRemainder = 0;
    
    // =========================
    // RANDOM PICKS
    // =========================
    public bool HasRandomArtifactPicks => randomArtifactPicksRemaining > 0;
    public int RandomArtifactPicksRemaining => randomArtifactPicksRemaining;
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
    /// <summary>
    /// While FreeRerollNoFreeze is owned, the free reroll and unfreeze are applied again at every
    /// turn start; OnAcquire also applies them for the turn of acquisition.
    /// </summary>
    public void OnStartTurn()
    {
        Debug.Log("OnStartTurn");
        
        ArtifactContext ctx = ArtifactManager.Instance != null
            ? ArtifactManager.Instance.BuildContext()
            : null;

        if (ArtifactManager.Instance != null)
        {
            bool has = ArtifactManager.Instance.OwnedArtifacts.Any(a => a != null && a.id == ArtifactId.FreeRerollNoFreeze);
            if (has) Apply_FreeRerollNoFreeze_ForCurrentTurn();
        }
        // A cursed tile counts only when the context flag is set and the map reports that one was
        // actually destroyed; only then do the flash and the localized tooltip appear.
        if (ctx != null && ctx.gameplayCursedActAsEmpowered)
            if (MapManager.Instance != null && MapManager.Instance.DestroyRandomCursedTile())
            {
                ArtifactManager.Instance.FlashArtifacts(new[] { ArtifactId.GameplayCursedActAsEmpower });

                SimpleTooltipManager.Instance.ShowTooltip(
                    UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "artifact_cursed_tile_destroyed"));
            }
    }
    /// <summary>
    /// Contains no yield return, so the whole switch finishes inside the StartCoroutine call in
    /// AddArtifact; longer work is started as separate coroutines.
    /// </summary>
    public System.Collections.IEnumerator OnAcquire(ArtifactData data)
    {
        if (data == null) yield break;

        switch (data.id)
        {
            case ArtifactId.GainHouseImmediateGoldLoss:
                Acquire_GainHouseImmediateGoldLoss(data);
                break;
            case ArtifactId.GainHouseMapCursed:
                ApplyCursePercent(data.value, false);
                StartCoroutine(CarouselManager.Instance.DrawHouseWithWaitingTime());
                ArtifactManager.Instance.FlashArtifacts(new[] { data.id });
                break;
            case ArtifactId.GainHouseRandomArtifacts:
                StartCoroutine(CarouselManager.Instance.DrawHouseWithWaitingTime());
                // Replaces any picks still remaining rather than adding to them; e.g. a value of
                // 3.7 sets 3.
                randomArtifactPicksRemaining = Mathf.FloorToInt(data.value);
                break;
            case ArtifactId.ArtifactCapPlus2:
                ArtifactManager.Instance.AddArtifactCapBonus(Mathf.FloorToInt(data.value));
                break;
            
            case ArtifactId.Next3ArtifactGainsPlus1Choice:
                // Adds to the current count, so several grants stack.
                BonusArtifactChoicesRemaining += Mathf.FloorToInt(data.value);
                break;
            
            case ArtifactId.ExtraYearPocketWatch:{
                // Also tried when a building starts producing, so either order, artifact first or
                // factories first, can trigger it.
                TryTriggerChronocracyExtraYear(); 
                break;}
            
            case ArtifactId.FreeRerollNoFreeze:{
                Apply_FreeRerollNoFreeze_ForCurrentTurn();
                break;}
            
            case ArtifactId.YearlyRandomFreeActionWithRandomBlockedAction:{
                StartCoroutine(ActionManager.Instance.RollYearlyRandomActions());
                break;}
            
            case ArtifactId.TaxReducingByExploration:
            {
                TurnManager.Instance?.NotifyTaxesChanged();
                break;
            }
            
            case ArtifactId.IllegalAging:{
                TurnManager.Instance.RefreshAllTilesConsumption(true);
                break;}
            
            case ArtifactId.TaxDelay:{
                skipNextTax = true;
                TurnManager.Instance?.NotifyTaxesChanged();
                break;}
            
            
            // These ids take no action on acquisition.
            case ArtifactId.House6CarrotInputs_x10:{
                break;}

            case ArtifactId.HouseGoldenRatioAll:{
                break;}

            case ArtifactId.HouseAdjacentMultiplesBiomes:{
                break;}

            case ArtifactId.HouseAllTier4Buildings:{
                break;}
                
            case ArtifactId.SameActionBonus: 
                break;
            }
    }
    /// <summary>
    /// TaxDelay sets skipNextTax. When that tax is skipped, this clears the skip and arms
    /// doubleNextTax, and the next normal tax clears the double. The sequence is skip, then double,
    /// then back to normal.
    /// </summary>
    public void OnTaxesResolved(bool wasSkipped)
    {
        // Consommer les flags "pour le prochain tax"
        if (wasSkipped)
        {
            // Sans pouvoir: tu skip le prochain tax
            skipNextTax = false;
            doubleNextTax = true; // et le prochain impôt => x2
        }
        else
        {
            // Après un tax normal, on termine la séquence sans pouvoir
            if (doubleNextTax) doubleNextTax = false;
        }

        TurnManager.Instance?.NotifyTaxesChanged();
    }
    void Acquire_GainHouseImmediateGoldLoss(ArtifactData data)
    {
        // Gold is set to zero, not reduced by an amount.
        GameManager.Instance.Gold = 0;
        StartCoroutine(CarouselManager.Instance.DrawHouseWithWaitingTime());
        SimpleTooltipManager.Instance.ShowTooltip("Gained 1 House (but lost gold)");
        ArtifactManager.Instance.FlashArtifacts(new[] { data.id });
    }

    void Apply_FreeRerollNoFreeze_ForCurrentTurn()
    {
        // Au début du tour, le reroll est gratuit (1 fois)
        if (ActionManager.Instance != null)
            ActionManager.Instance.SetFree(ActionId.RedrawCarousel, 1, 1);

        // Au début du tour, aucune carte ne doit être gelée (effet temporaire hors pouvoir)
        if (CarouselManager.Instance != null)
            CarouselManager.Instance.UnfreezeAllCarouselCards();

        // Refresh UI si besoin
        ActionManager.Instance?.RefreshButtons();
    }

    
    
    /// <summary>
    /// The empty flag is passed straight to CurseRandomTiles.
    /// </summary>
    void ApplyCursePercent(float percent, bool empty = false)
    {
        if (MapManager.Instance == null) return;

        // percent peut être 0.5 (=50%) ou 50 (=50%)
        float p = percent > 1f ? percent / 100f : percent;
        // Values above 1 are read as percents, so exactly 1 means 100%, not 1%; e.g. 50 and 0.5
        // both give 0.5.
        p = Mathf.Clamp01(p);

        if (p <= 0f) return;

        int total = MapManager.Instance.graph.Count;
        if (total <= 0) return;

        // Rounded up: 37 tiles at 50% give ceil(18.5) = 19 cursed tiles.
        int count = Mathf.CeilToInt(total * p); // "50% de toutes les cases"
        if (count <= 0) return;

        MapManager.Instance.CurseRandomTiles(count, empty);
    }
    
    /// <summary>
    /// Turns reveals into whole tax steps; e.g. with 5 tiles per step and 3 left over, revealing 4
    /// makes 7, so 1 step applies and 2 carry over.
    /// </summary>
    public void ApplyRevealTaxReduction(int tilesRevealedThisCall)
    {
        var tm = TurnManager.Instance;
        if (tm == null) return;
        
        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();
        
        Debug.Log($"[TaxReducingByExploration] call tilesThisCall={tilesRevealedThisCall} | step={ctx.revealTilesPerTaxStep} | perStep={ctx.taxReductionPerRevealedTile} | cap={ctx.taxReductionPerRevealedTileMax}");

        // Any zero or negative setting turns the effect off without touching the remainder.
        if (ctx.revealTilesPerTaxStep <= 0) return;
        if (ctx.taxReductionPerRevealedTile <= 0f) return;
        if (tilesRevealedThisCall <= 0) return;

        _taxRevealRemainder += tilesRevealedThisCall;

        int steps = _taxRevealRemainder / ctx.revealTilesPerTaxStep;
        _taxRevealRemainder %= ctx.revealTilesPerTaxStep;
        
        Debug.Log($"[TaxReducingByExploration] remainderAfterAdd={_taxRevealRemainder} | stepsToApplyNow={steps}");

        if (steps <= 0) return;

        float delta = steps * ctx.taxReductionPerRevealedTile;

        float current = tm.GetYearlyTaxReduction();

        float max = ctx.taxReductionPerRevealedTileMax;
        // Capped by taxReductionPerRevealedTileMax when that is positive, then clamped to 0..1;
        // e.g. current 0.10, delta 0.02 and max 0.11 give 0.11.
        float newValue = (max > 0f) ? Mathf.Min(current + delta, max) : (current + delta);
        newValue = Mathf.Clamp01(newValue);
        
        Debug.Log($"[TaxReducingByExploration] current={current:P2} + delta={delta:P2} => new={newValue:P2}");

        // When the cap already holds the value, nothing is written, notified or flashed.
        if (!Mathf.Approximately(newValue, current))
        {
            tm.SetYearlyTaxReduction(newValue);
            tm.NotifyTaxesChanged();
            ArtifactManager.Instance.FlashArtifacts(new[] { ArtifactId.TaxReducingByExploration });
            Debug.Log($"[TaxReducingByExploration] ✅ applied");
        }
        else
        {
            Debug.Log($"[TaxReducingByExploration] (cap reached / unchanged)");   
        }
    }
    
    /// <summary>
    /// Compounds the income multiplier per step of tiles revealed this year; e.g. 1.1 per step, 10
    /// tiles per step and 25 revealed give 2 steps and 1.1^2 = 1.21, capped by
    /// houseIncomePerRevealStepMax if positive. 1 is the neutral result.
    /// </summary>
    public float GetHouseIncomeBonusFromRevealedTiles()
    {
        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();
        if (ctx.revealTilesPerHouseIncomeStep <= 0) return 1f;
        // Per-step multipliers of 1 or less are treated as no bonus.
        if (ctx.houseIncomePerRevealStep <= 1f) return 1f;

        int revealed = MapManager.Instance != null ? MapManager.Instance.RevealedTilesThisYear : 0;
        if (revealed <= 0) return 1f;

        int steps = revealed / ctx.revealTilesPerHouseIncomeStep;
        if (steps <= 0) return 1f;

        float mult = Mathf.Pow(ctx.houseIncomePerRevealStep, steps);
        if (ctx.houseIncomePerRevealStepMax > 0f)
            mult = Mathf.Min(mult, ctx.houseIncomePerRevealStepMax);

        return mult;
    }
    
    /// <summary>
    /// Same formula as GetHouseIncomeBonusFromRevealedTiles, but it counts TotalRevealedTiles
    /// instead of this year's reveals.
    /// </summary>
    public float GetAllHousesExplorationIncomeMultiplier()
    {
        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();
        if (ctx.revealTilesPerHouseIncomeStep <= 0) return 1f;
        if (ctx.houseIncomePerRevealStep <= 1f) return 1f;
        if (MapManager.Instance == null) return 1f;

        // RÈGLE DEMANDÉE : nombre total de cases révélées depuis le début
        int revealed = MapManager.Instance.TotalRevealedTiles;
        if (revealed <= 0) return 1f;

        int steps = revealed / ctx.revealTilesPerHouseIncomeStep;
        if (steps <= 0) return 1f;

        float mult = Mathf.Pow(ctx.houseIncomePerRevealStep, steps);
        if (ctx.houseIncomePerRevealStepMax > 0f)
            mult = Mathf.Min(mult, ctx.houseIncomePerRevealStepMax);

        return mult;
    }
    
    
    /// <summary>
    /// Overwrites the persistent reduction with what the current owned set yields, so a removed
    /// artifact's share disappears on the next call.
    /// </summary>
    public void RecomputePersistentTaxReductionFromArtifacts()
    {
        if (TurnManager.Instance == null) return;

        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();

        // On set, pas "add", pour que ça soit idempotent (re-equip, drop, pickup, etc.)
        TurnManager.Instance.SetPersistentTaxReduction(ctx.taxFlatReductionFromArtifacts);
        TurnManager.Instance.NotifyTaxesChanged();
    }
    
    
    public System.Collections.IEnumerator OnNewYear()
    {
        // The tax-step leftover is cleared every year, even without the artifact; the yearly
        // action roll is awaited before this coroutine ends.
        _taxRevealRemainder = 0;
        
        bool has = ArtifactManager.Instance != null &&
                   ArtifactManager.Instance.OwnedArtifacts.Any(a => a != null && a.id == ArtifactId.YearlyRandomFreeActionWithRandomBlockedAction);

        if (!has) yield break;
        
        if (ActionManager.Instance != null)
            yield return ActionManager.Instance.RollYearlyRandomActions();
    }
    
    /// <summary>
    /// Only exploration-triggered artifacts whose conditionDescription contains a {value}
    /// placeholder are checked, each in its own coroutine per reveal call.
    /// </summary>
    public void OnTilesRevealed(int revealedThisCall)
    {
        if (revealedThisCall <= 0) return;
        if (ArtifactManager.Instance == null) return;
        // Artifacts sur exploration (one-shot maison bonus)
        foreach (var owned in ArtifactManager.Instance.OwnedArtifacts)
        {
            if (owned == null) continue;
            if (owned.trigger != ArtifactTrigger.OnExploration) continue;
            if (string.IsNullOrEmpty(owned.conditionDescription)) continue;
            if (!owned.conditionDescription.Contains("{value}")) continue;

            StartCoroutine(TryTriggerExplorationOneShotHouse(owned));
        }
    }
    public System.Collections.IEnumerator TryTriggerExplorationOneShotHouse(ArtifactData data)
    {
        if (data == null) yield break;

        // One-shot permanent (persist tout au long de la run)
        if (_consumedOneShots.Contains(data.id)) yield break;

        // value, rounded, is the total number of revealed tiles required; e.g. 29.6 means 30
        // tiles.
        int target = Mathf.RoundToInt(data.value);

        // Si value <= 0, on désactive au lieu de spammer
        if (target <= 0) yield break;

        int totalRevealed =
            (MapManager.Instance != null) ? MapManager.Instance.TotalRevealedTiles : 0;

        // Compared against the run total, not against this call's count.
        if (totalRevealed < target) yield break;

        // ✅ Déclenchement
        GiveHouseReward();

        // Marked consumed before the dialog yields, so reveals while the dialog is open cannot
        // grant a second house.
        _consumedOneShots.Add(data.id);

        ArtifactManager.Instance.FlashArtifacts(new[] { data.id });

        // Optionnel : popup (si tu veux, sinon tu peux laisser juste GiveHouseReward)
        if (DialogBox.Instance != null)
        {
            // The game stays in the DialogBox state while waiting and returns to Idle afterwards.
            GameManager.Instance.ChangeState(GameState.DialogBox);
            yield return DialogBox.Instance.ShowAndWait(
                title: "Artifact Triggered!",
                body: $"Bonus unlocked!\nYou gained a House after exploring {target} tiles."
            );

            GameManager.Instance.ChangeState(GameState.Idle);
        }
    }
    private void GiveHouseReward()
    {
        if (CarouselManager.Instance == null) return;

        // Started on CarouselManager, so the draw is tied to that object's lifetime rather than
        // this one's.
        CarouselManager.Instance.StartCoroutine(CarouselManager.Instance.DrawHouseWithWaitingTime()); // exécution robuste

        SimpleTooltipManager.Instance.ShowTooltip("Bonus House gained!");
    }
    public void OnBuildingBecameProducing(ResourceBuilding rb)
    {
        if (rb == null || rb.buildingData == null) return;

        // The building name match ignores case.
        if (!string.Equals(rb.buildingData.buildingName, "pocketwatchfactory", System.StringComparison.OrdinalIgnoreCase))
            return;

        TryTriggerChronocracyExtraYear();
    }
    private void TryTriggerChronocracyExtraYear()
    {
        if (_chronocracyConsumed) return;

        // on check que l'artefact est possédé
        var mgr = ArtifactManager.Instance;
        if (mgr == null) return;

        bool has = mgr.OwnedArtifacts != null &&
                   mgr.OwnedArtifacts.Any(a => a != null && a.id == ArtifactId.ExtraYearPocketWatch);

        if (!has) return;

        // condition : 3 pocketwatchfactory qui produisent
        if (MapManager.Instance == null || MapManager.Instance.graph == null) return;

        // Counts producing pocketwatchfactory buildings across all map nodes.
        int count = MapManager.Instance.graph.Values
            .Where(n => n != null && n.buildingGameObject != null)
            .Select(n => n.buildingGameObject.GetComponent<ResourceBuilding>())
            .Count(b => b != null
                        && b.isProducing
                        && b.buildingData != null
                        && string.Equals(b.buildingData.buildingName, "pocketwatchfactory", System.StringComparison.OrdinalIgnoreCase));

        // With fewer than 3, it returns without consuming, so later calls can still trigger it.
        if (count < 3) return;

        // CONSUME
        _chronocracyConsumed = true;

        // +1 year 
        GameManager.Instance.runDurationYears++;
        
        // refresh UI année
        TurnManager.Instance.DisplayYearText();

        // Flash artefact
        mgr.FlashArtifacts(new[] { ArtifactId.ExtraYearPocketWatch });

        // Feedback
        StartCoroutine(ChronocracyFeedbackRoutine());
    }
    private System.Collections.IEnumerator ChronocracyFeedbackRoutine()
    {
        // Switches to the DialogBox state while the box is shown and back to Idle after; with no
        // DialogBox it does nothing.
        if (DialogBox.Instance != null)
        {
            GameManager.Instance.ChangeState(GameState.DialogBox);
            yield return DialogBox.Instance.ShowAndWait(
                "Artifact Triggered!",
                "Chronocracy activated!\n+1 year added to the run.",
                null, null, null, null, null
            );
            GameManager.Instance.ChangeState(GameState.Idle);
        }
    }
    
    /// <summary>
    /// utilisé par l'UI des artefacts pour afficher les cadenas rouge
    /// </summary>
    public bool IsConsumed(ArtifactId id) => _consumedOneShots.Contains(id);
    
    /// <summary>
    /// Consomme une proposition "Random artifacts gagnés"
    /// </summary>
    public void ConsumeRandomArtifactPick()
    {
        // At zero the call is ignored, so the counter never goes negative.
        if (RandomArtifactPicksRemaining <= 0) return;
        randomArtifactPicksRemaining--;
    }

    /// <summary>
    /// Raised by Next3ArtifactGainsPlus1Choice on acquisition; the public setter lets other code
    /// spend it.
    /// </summary>
    [field: Header("Bonus nombrer d'artefacts proposé")]
    public int BonusArtifactChoicesRemaining { get; set; } = 0;
}
