/*
 * Runs the turn and year loop of a run. BeginGame either restores an autosave or sets up year 1,
 * then StartTurnCoroutine draws cards. EndTurn, which only goes ahead in Idle state once a
 * building has been placed this turn, runs EndTurnCouroutine: it recomputes production, pays house
 * gold, checks tax milestones and branches on the current TurnType. A Taxes turn scores the year,
 * resets gold, mana and per-year flags, advances the year and loads its tax from taxesByYear. Base
 * tax, the two reductions and the artifact skip and double flags are combined in EffectiveTaxes
 * and broadcast through OnTaxesChanged, while GameState changes sequence the panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using System;

/// <summary>
/// The negative order makes this Awake, which assigns Instance, run before scripts that keep the
/// default order.
/// </summary>
[DefaultExecutionOrder(-200)]
public class TurnManager : MonoBehaviour
{

    [Header("Taxes")]
    [SerializeField] public float[] milestonePercentages = { 1, 1.25f, 1.5f };
    /// <summary>
    /// Year 1 reads index 0. Years past the end reuse the last entry, so year 9 also costs 450.
    /// </summary>
    [SerializeField] public int[] taxesByYear = new int[] { 200, 130, 170, 220, 280, 360, 450 };


    [Header("Year")]
    public int year = 1;
    float lastEventTime;

    /// <summary>
    /// These are the turn types of one year, indexed by currentNumberTurn. Reaching a Taxes entry
    /// ends the year and sets the index back to 0.
    /// </summary>
    public List<TurnType> turns;
    public int currentNumberTurn;

    /// <summary>
    /// Filled by RegisterBuiltThisYear and read by CalculateScore through GetBuiltInYear.
    /// </summary>
    Dictionary<int, List<BuildingBase>> builtByYear = new();


    /// <summary>
    /// Rebuilt on each RefreshAllTilesConsumption call, and HouseGoldGainAndAnimation iterates it,
    /// so the refresh must come first.
    /// </summary>
    public List<TileNode> houseBuildingNodes;

    [SerializeField] private int taxes;
    /// <summary>
    /// Kept apart from the yearly reduction because only the yearly one is cleared at year end. The
    /// two are summed in TaxReductionRatio.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float persistentTaxReduction = 0f;
    [SerializeField, Range(0f, 1f)] private float yearlyTaxReduction = 0f;

    [SerializeField] private TextMeshProUGUI displayYear;

    public CardBuildingHouse houseCard;

    [Header("Event")]
    public bool nextRewardHasOneLessCard = false;

    public static TurnManager Instance { get; private set; }
    [Header("refs")]
    [SerializeField] private UnityEngine.UI.Button endTurnButton;
    public event Action<int, float> OnTaxesChanged;

    public bool BuildingConstructedThisTurn;


    /// <summary>
    /// Holds the highest milestone already rewarded this year. It goes back to 0 on year change, so
    /// each milestone can fire at most once per year.
    /// </summary>
    [SerializeField] private float lastMilestoneRewardPercent;

    public bool explorationBlockedThisYear;


    /// <summary>
    /// The sum is clamped, so 0.7 persistent plus 0.5 yearly gives 1 and a zero tax.
    /// </summary>
    public float TaxReductionRatio => Mathf.Clamp01(persistentTaxReduction + yearlyTaxReduction);

    /// <summary>
    /// With taxes 200 and a ratio of 0.25 this gives 150.
    /// </summary>
    public int BaseEffectiveTaxes => Mathf.RoundToInt(taxes * (1f - TaxReductionRatio));

    public int EffectiveTaxes
    {
        get
        {
            // A skip returns 0 before any doubling is applied. Doubling works on the already
            // reduced value, so 150 becomes 300.
            int val = BaseEffectiveTaxes;

            var rt = ArtifactRuntimeManager.Instance;
            if (rt != null)
            {
                if (rt.skipNextTax) return 0;         // l’imposition n’est pas appliquée ce tour
                if (rt.doubleNextTax) val = val * 2;  // on double l’impôt, la réduction reste appliquée en amont
            }

            return Mathf.Max(0, val);
        }
    }

    public float GetYearlyTaxReduction()
    {
        return yearlyTaxReduction;
    }

    public void SetYearlyTaxReduction(float v)
    {
        yearlyTaxReduction = Mathf.Clamp01(v);
    }

    public void SetPersistentTaxReduction(float v)
    {
        persistentTaxReduction = Mathf.Clamp01(v);
    }

    /// <summary>
    /// The Taxes setter only fires when the base amount changes. Callers that change a reduction
    /// call this so listeners receive the new ratio.
    /// </summary>
    public void NotifyTaxesChanged()
    {
        OnTaxesChanged?.Invoke(taxes, TaxReductionRatio);
    }

    public int Taxes
    {
        get => taxes;
        set
        {
            // Assigning the same amount raises no event.
            if (taxes != value)
            {
                taxes = value;
                OnTaxesChanged?.Invoke(taxes, TaxReductionRatio);
            }
        }
    }

    void Awake()
    {
        // When a duplicate is destroyed, the first registered instance stays the one reached
        // through Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
        // Creates a runtime card object in memory, not an asset on disk.
        houseCard = ScriptableObject.CreateInstance<CardBuildingHouse>();
    }

    /// <summary>
    /// Rich-text size tags enlarge the current year and shrink the run length after it.
    /// </summary>
    public void DisplayYearText() =>
        displayYear.text = $"Year <size=120%>{year}</size><size=75%>/ {GameManager.Instance.runDurationYears}</size>";

    public IEnumerator BeginGame()
    {
       
        GameAnalyticsManager.Instance.TrackRunStart();

        bool loaded = false;

        if (GameSession.ShouldLoadAutosave)
        {
            loaded = LoadAutosaveIfExists();
            GameSession.ShouldLoadAutosave = false;
            GameSession.LoadReason = "";
        }

        if (!loaded)
        {
            // On a new game this sets year 1's tax and refreshes the year label. A load does both
            // inside LoadAutosaveIfExists.
            ApplyTaxesForCurrentYear();
            NotifyTaxesChanged();
            DisplayYearText();

            if (GameManager.Instance.BUILD_isTutorial)
                TutorialFlowManager.Instance.StartTutorial();

            if (GameManager.Instance.BUILD_showFirstBeginYear && !GameManager.Instance.BUILD_isTutorial)
            {
                GameManager.Instance.ChangeState(GameState.BeginYearUI);
                yield return BeginYearPanelManager.Instance.ShowAndWait();
                CardDetails.Instance.Close();
            }

            GameManager.Instance.ChangeState(GameState.Idle);
            // Passing true draws the house and the initial offer instead of rerolling.
            yield return StartTurnCoroutine(true);

            if (GameManager.Instance.BUILD_showFirstArtifactChoice)
            {
                GameManager.Instance.ChangeState(GameState.ChoiceFirstArtifact);
                yield return ArtifactChoiceFirstManager.Instance.ShowAndWait();
                GameManager.Instance.ChangeState(GameState.Idle);
            }
        }
        else
        {
            GameManager.Instance.ChangeState(GameState.Idle);
            yield return StartTurnCoroutine(true);
        }
    }


    public IEnumerator StartTurnCoroutine(bool firstTurn=false)
    {
        // Called before the state check, so it also runs when the coroutine then bails out. The
        // early exit requires callers to set Idle first, as every caller here does.
        ArtifactRuntimeManager.Instance.OnStartTurn();
        Debug.Log("StartTurnCoroutine firstTurn : " + firstTurn);
        if (GameManager.Instance.gameState != GameState.Idle) yield break;

        BuildingConstructedThisTurn = false;
        CardDetails.Instance.Close();
        CalendarUI.Instance.Generate();
        CalendarUI.Instance.GetComponent<CalendarAutoFade>().ShowAtTurnStart();
        // A short pause before input is blocked for the draw.
        yield return new WaitForSeconds(0.3f);

        // Holds the draw while a tutorial step blocks play.
        if (TutorialFlowManager.Instance != null)
            yield return new WaitUntil(() => !TutorialFlowManager.Instance.IsBlocking);

        GameManager.Instance.ChangeState(GameState.DrawCardFromDeck);

        if (firstTurn)
        {
            yield return CarouselManager.Instance.DrawHouseWithWaitingTime();
            yield return CarouselManager.Instance.DrawInitialOffer();
        }
        else
        {
            // On later turns only cards that are not frozen are rerolled in place.
            yield return CarouselManager.Instance.RerollNonFrozenCardsInPlace(true);
        }

        GameManager.Instance.ChangeState(GameState.Idle);

    }



    public void EndTurn()
    {

        Debug.Log($"[TurnManager] EndTurn() called, state = {GameManager.Instance.gameState}");
        // Both the wrong state and a missing building fall into the same tooltip branch.
        if (GameManager.Instance.gameState == GameState.Idle && BuildingConstructedThisTurn)
        {
            StartCoroutine(EndTurnCouroutine());
        }
        else
        {
            SimpleTooltipManager.Instance.ShowTooltip("must_play_one_card");
            Debug.LogWarning("[TurnManager] EndTurn ignoré, gameState != Idle");
        }
    }

    public IEnumerator EndTurnCouroutine()
    {

        endTurnButton.GetComponent<EndTurnButtonFlasher>().StopFlash();

        GameManager.Instance.ChangeState(GameState.EndTurn);
        Debug.Log("EndTurnCouroutine");
        CardDetails.Instance.Close();

        // Must run before the gold payout because it rebuilds houseBuildingNodes and recomputes
        // production in dependency order.
        RefreshAllTilesConsumption();

        yield return HouseGoldGainAndAnimation();
        // currentNumberTurn must be a valid index into turns; LoadAutosaveIfExists clamps it when
        // restoring.
        TurnType currentTurnType = turns[currentNumberTurn];
        // Milestones are only checked on non-tax turns and only once gold already covers the
        // effective tax, which is a ratio of 1.
        if (currentTurnType != TurnType.Taxes && GameManager.Instance.Gold >= EffectiveTaxes)
            yield return CheckMilestone(GameManager.Instance.Gold);

        if (currentTurnType != TurnType.Taxes)
        {
            GameAnalyticsManager.Instance.TrackTurnEnd(currentTurnType, "normal");
        }

        ActionManager.Instance.TickTurn();

        switch (currentTurnType)
        {
            case TurnType.Reward:
                {
                    yield return ArtifactChoiceManager.Instance.ShowAndWait();
                    currentNumberTurn++;
                    GameManager.Instance.SaveNow();
                    GameManager.Instance.ChangeState(GameState.Idle);
                    // The next turn starts as a separate coroutine, and this one ends right after.
                    StartCoroutine(StartTurnCoroutine());
                    break;
                }
                

            case TurnType.ResourceBuilding:
                {
                    currentNumberTurn++;
                    GameManager.Instance.SaveNow();
                    GameManager.Instance.ChangeState(GameState.Idle);
                    StartCoroutine(StartTurnCoroutine());
                    break;
                }
            case TurnType.Taxes:
                {
                    GameManager.Instance.ChangeState(GameState.EndYearUI);

                    // on snapshot ces flags avant reset
                    var rt = ArtifactRuntimeManager.Instance;
                    // These are captured before OnTaxesResolved resets the one-shot flags, so the
                    // resolution still knows whether this year's tax was skipped.
                    bool wasSkipped = (rt != null && rt.skipNextTax);
                    bool wasDoubled = (rt != null && rt.doubleNextTax);

                    // calcule l’effective tax 1 seule fois
                    int effectiveTax = EffectiveTaxes;
                    bool pass = GameManager.Instance.Gold >= effectiveTax;

                    // tracking
                    GameAnalyticsManager.Instance.TrackTurnEnd(TurnType.Taxes, pass ? "tax_pass" : "tax_fail");

                    // panel de fin
                    YearScoreResult result = CalculateScore();
                    yield return EndYearPanelManager.Instance.ShowAndWait(result, pass);

                    // reset one-shot + enregistre une éventuelle pénalité (double)
                    rt?.OnTaxesResolved(wasSkipped);

                    // Gold is cleared whether the tax passed or failed.
                    GameManager.Instance.Gold = 0;
                    year++;
                    ApplyTaxesForCurrentYear();

                    displayYear.text = $"Year <size=120%>{year}</size><size=75%>/ {GameManager.Instance.runDurationYears}</size>";
                    currentNumberTurn = 0;
                    // Only the yearly reduction resets; the persistent one carries into the next
                    // year.
                    yearlyTaxReduction = 0f; // Reset de la reduction d'impots de l'artefact caveau

                    MapManager.Instance.ResetRevealedTilesThisYear();

                    lastMilestoneRewardPercent = 0;
                    GameManager.Instance.ResetMana();
                    explorationBlockedThisYear = false;

                    // Saves the fresh year state before the begin-year panel appears.
                    GameManager.Instance.SaveNow();
                    CalendarUI.Instance.Generate();

                    NotifyTaxesChanged();


                    // nouvel An
                    GameManager.Instance.ChangeState(GameState.BeginYearUI);
                    yield return BeginYearPanelManager.Instance.ShowAndWait();
                    CardDetails.Instance.Close();

                    GameManager.Instance.ChangeState(GameState.Idle);
                    // Artifact new-year effects run in Idle before the yearly house draw. The
                    // following StartTurnCoroutine call has firstTurn false, so it rerolls instead
                    // of drawing the initial offer.
                    yield return ArtifactRuntimeManager.Instance.OnNewYear();
                    yield return CarouselManager.Instance.DrawHouseWithWaitingTime();
                    StartCoroutine(StartTurnCoroutine());
                    yield break;
                }
        }



    }

    /// <summary>
    /// Resource buildings are grouped by the highest level among their inputs and processed in
    /// ascending level order, with houses last. A building with no inputs is level 0 and runs
    /// before one whose inputs reach level 2, so producers are computed before their consumers.
    /// </summary>
    public void RefreshAllTilesConsumption(bool globalRebind = true)
    {
        if (houseBuildingNodes == null)
            houseBuildingNodes = new List<TileNode>();

        houseBuildingNodes.Clear();

        // When true, every resource building first rebinds consumers among its tile's neighbors
        // before production is computed.
        if (globalRebind)
        {
            foreach (var kv in MapManager.Instance.graph)
            {
                var node = kv.Value;
                if (node.buildingGameObject == null) continue;

                var rb = node.buildingGameObject.GetComponent<ResourceBuilding>();
                if (rb != null)
                {
                    
                    rb.AutoBindLocalConsumers(rb.tileNode.neighbors); 
                }
            }
        }

        
        var resourceBuildingsByLevel = new Dictionary<int, List<TileNode>>();

        foreach (var kv in MapManager.Instance.graph)
        {
            TileNode tileNode = kv.Value;
            if (tileNode.buildingGameObject != null)
            {
                var building = tileNode.buildingGameObject.GetComponent<BuildingBase>();
                if (building is ResourceBuilding rbBuilding)
                {
                    int level = 0;
                    if (rbBuilding.buildingData.inputResources != null && rbBuilding.buildingData.inputResources.Length > 0)
                        level = rbBuilding.buildingData.inputResources.Max(res => res.ResourceLevel);

                    if (!resourceBuildingsByLevel.ContainsKey(level))
                        resourceBuildingsByLevel[level] = new List<TileNode>();

                    resourceBuildingsByLevel[level].Add(tileNode);
                }
                else if (building is HouseBuilding house)
                {
                    houseBuildingNodes.Add(tileNode);
                }
            }
        }

        // Sorting the keys gives the ascending level order whatever the dictionary's own order is.
        foreach (var level in resourceBuildingsByLevel.Keys.OrderBy(level => level).ToList())
        {
            foreach (var node in resourceBuildingsByLevel[level])
            {
                Debug.Log($"Processing ResourceBuilding at level {level}: {node.cellPosition}");
                node.ProductionCalculationAndDisplay();
            }
        }

        foreach (var node in houseBuildingNodes)
        {
            Debug.Log($"Processing HouseBuilding at {node.position}");
            node.ProductionCalculationAndDisplay();
        }

    }



    /// <summary>
    /// Each house's gold coroutine is awaited in turn, so one animation finishes before the next
    /// starts.
    /// </summary>
    IEnumerator HouseGoldGainAndAnimation()
    {
        Debug.Log($"[TurnManager] HouseGoldGainAndAnimation, houses count = {houseBuildingNodes?.Count ?? 0}");
        foreach (var houseNode in houseBuildingNodes)
        {
            if (houseNode.buildingGameObject == null) continue;
            var house = houseNode.buildingGameObject.GetComponent<HouseBuilding>();
            if (house != null)
            {
                Debug.Log($"[TurnManager] Trigger gold gain for house at {houseNode.cellPosition}");
                yield return house.CalculateAndShowGoldGainCoroutine();
            }
        }
    }


    /// <summary>
    /// Score is paid gold times diversity, efficiency and chain factors. Example: 300 gold, 5
    /// buildings with 4 distinct names and 4 active gives efficiency 0.8, diversity 1.15 and
    /// efficiency factor 1.12. A max level of 2 with a chain length of 4 gives keepChance 0.5, and
    /// with a chainMaxBonus of 0.5 the chain factor is 1.25. The score rounds to 483.
    /// </summary>
    public YearScoreResult CalculateScore()
    {
        int goldPayed = GameManager.Instance.Gold;

        var built = GetBuiltInYear(year);
        int totalBuilt = built.Count;
        // Buildings without data fall back to their object name for the distinct count.
        int diversityCount = built
                        .Select(b => b.buildingData != null ? b.buildingData.buildingName : b.name)
                        .Distinct()
                        .Count();

        int activeCount = built.Count(IsBuildingActiveThisTurn);

        float efficiency = totalBuilt > 0 ? (float)activeCount / totalBuilt : 0f;

        float diversityFactor = 1f;
        {
            float diversityStep = 0.05f;
            float diversityMaxBonus = 1.25f;
            // Each distinct name beyond the first adds 0.05, and the Min caps the factor at 1.25,
            // reached with 6 distinct names.
            float raw = 1f + Mathf.Clamp01(Mathf.Max(0, diversityCount - 1) * diversityStep);
            diversityFactor = Mathf.Min(raw, diversityMaxBonus);
        }

        // Maps efficiency from 0 to 1 onto a factor from 0.8 to 1.2.
        float efficiencyFactor = Mathf.Lerp(0.8f, 1.2f, efficiency);

        int maxLevel = GetMaxConsumedLevelThisTurn();

        // Max(1, …) keeps the division defined when the target chain length is 0 or less.
        float keepChance = Mathf.Clamp01((float)maxLevel / Mathf.Max(1, ScoreManager.Instance.targetChainLength));
        float chainFactor = 1f + keepChance * ScoreManager.Instance.chainMaxBonus;

        int yearScore = Mathf.RoundToInt(goldPayed * diversityFactor * efficiencyFactor * chainFactor);

        // Each call adds to the run score, so it should run once per year.
        ScoreManager.Instance.IncrementRunScore(yearScore);

        return new YearScoreResult
        {
            Year = year,
            GoldPaid = goldPayed,
            TotalBuilt = totalBuilt,
            DiversityCount = diversityCount,
            ActiveCount = activeCount,
            Efficiency = efficiency,
            DiversityFactor = diversityFactor,
            EfficiencyFactor = efficiencyFactor,
            ChainFactor = chainFactor,
            MaxChainLevel = maxLevel,
            YearScore = yearScore
        };



    }




    /// <summary>
    /// Returns the highest resource level actually flowing this turn. For a house with active
    /// providers it takes the output levels of producing neighbors that supply it. For a producing
    /// resource building it takes the level of each input that a producing neighbor supplying it
    /// has among its outputs. It returns 0 without a map.
    /// </summary>
    private int GetMaxConsumedLevelThisTurn()
    {
        int maxLevel = 0;
        if (MapManager.Instance == null || MapManager.Instance.graph == null) return maxLevel;

        foreach (var kv in MapManager.Instance.graph)
        {
            var node = kv.Value;
            if (node?.buildingGameObject == null) continue;

            var go = node.buildingGameObject;

            if (go.TryGetComponent<HouseBuilding>(out var house))
            {
                if (!house.HasActiveProviders()) continue;

                foreach (var nb in node.neighbors)
                {
                    if (nb == null || nb.buildingGameObject == null) continue;
                    var prod = nb.buildingGameObject.GetComponent<ResourceBuilding>();
                    if (prod == null || !prod.isProducing) continue;
                    if (!prod.ProvidesOutputTo(house)) continue;

                    var outs = prod.buildingData?.outputResources;
                    if (outs == null) continue;

                    foreach (var r in outs)
                    {
                        if (r == null) continue;
                        maxLevel = Mathf.Max(maxLevel, r.ResourceLevel);
                    }
                }
            }
            else if (go.TryGetComponent<ResourceBuilding>(out var rb) && rb.isProducing)
            {
                var inputs = rb.buildingData?.inputResources;
                if (inputs == null || inputs.Length == 0) continue;

                var neighbors = node.neighbors;
                foreach (var req in inputs)
                {
                    if (req == null) continue;

                    bool provided =
                        neighbors.Where(n => n?.buildingGameObject != null)
                                 .Select(n => n.buildingGameObject.GetComponent<ResourceBuilding>())
                                 .Any(prod => prod != null &&
                                              prod.isProducing &&
                                              prod.ProvidesOutputTo(rb) &&
                                              prod.buildingData?.outputResources != null &&
                                              prod.buildingData.outputResources.Contains(req));

                    if (provided)
                    {
                        maxLevel = Mathf.Max(maxLevel, req.ResourceLevel);
                    }
                }
            }
        }

        return maxLevel;
    }



    public void RegisterBuiltThisYear(BuildingBase b)
    {
        // Unity's overloaded bool check also skips destroyed objects.
        if (!b) return;
        if (!builtByYear.ContainsKey(year))
        {
            builtByYear[year] = new List<BuildingBase>();
        }
        // Registering the same building twice in a year keeps a single entry.
        if (!builtByYear[year].Contains(b))
        {
            builtByYear[year].Add(b);
        }
    }

    public List<BuildingBase> GetBuiltInYear(int y)
    {
        // An unknown year gets a new empty list. A known year returns the stored list itself after
        // pruning entries that were destroyed or whose tile no longer holds a building.
        if (!builtByYear.TryGetValue(y, out var list)) return new List<BuildingBase>();

        list.RemoveAll(x => x == null || !x.tileNode.buildingGameObject);
        return list;
    }

    private bool IsBuildingActiveThisTurn(BuildingBase b)
    {
        if (b == null || b.tileNode == null) return false;

        // Buildings on cursed tiles never count as active.
        if (b.tileNode.state == TileState.Cursed) return false;

        switch (b)
        {
            case ResourceBuilding rb:
                return rb.isProducing;

            case HouseBuilding hb:
                return hb.HasActiveProviders();

            default:
                return false;
        }
    }

    /// <summary>
    /// Milestones are compared with a 0.0001 tolerance. Example: with a tax of 200 and 310 gold the
    /// ratio is 1.55, so in one call 1.25 fires an event, then 1.5 fires too. A later turn at 320
    /// gold triggers nothing, because both milestones are already recorded.
    /// </summary>
    public IEnumerator CheckMilestone(int currentGold)
    {
        Debug.Log("CheckMilestoneReward");
        int effectiveTax = EffectiveTaxes;
        if (effectiveTax <= 0) yield break;

        float pct = (float)currentGold / effectiveTax;

        foreach (var milestone in milestonePercentages)
        {
            if (Mathf.Approximately(milestone, 1f)) continue;

            bool notYetReached = lastMilestoneRewardPercent + 0.0001f < milestone;
            bool nowReached = pct + 0.0001f >= milestone;


            Debug.Log(notYetReached);
            Debug.Log(nowReached);
            if (notYetReached && nowReached)
            {
                yield return EventManager.Instance.TriggerRandomEvent();
                lastMilestoneRewardPercent = milestone;
            }
        }
    }


    public void SetEndTurnButtonActive(bool active)
    {
        endTurnButton.interactable = active;
        // The flash state follows interactability, so a disabled button never flashes.
        var flash = endTurnButton.GetComponent<EndTurnButtonFlasher>();
        if (active) flash.StartFlash();
        else flash.StopFlash();
    }

    /// <summary>
    /// Both read the artifact flags directly and give false when no artifact manager exists.
    /// </summary>
    public bool IsTaxSkippedThisYear => ArtifactRuntimeManager.Instance != null && ArtifactRuntimeManager.Instance.skipNextTax;
    public bool IsTaxDoubledThisYear => ArtifactRuntimeManager.Instance != null && ArtifactRuntimeManager.Instance.doubleNextTax;



    private bool LoadAutosaveIfExists()
    {
        if (!SaveManager.TryLoad(out SaveData data))
            return false;

        // Année
        Instance.year = Mathf.Max(1, data.year);
        // Reloads the tax table value for the restored year through the Taxes setter.
        ApplyTaxesForCurrentYear();

        // Tour courant (null-safe)
        if (Instance.turns != null && Instance.turns.Count > 0)
            Instance.currentNumberTurn = Mathf.Clamp(data.currentNumberTurn, 0, Instance.turns.Count - 1);
        else
            Instance.currentNumberTurn = 0;

        // UI
        Instance.DisplayYearText();

        GameManager.Instance.Gold = data.gold;

        // Restores both current and maximum mana from the save.
        GameManager.Instance.SetMana(data.currentMana, data.maxMana);

        Debug.Log($"[GameManager] Autosave loaded: year={Instance.year}, currentNumberTurn={Instance.currentNumberTurn}");
        return true;
    }

    private int GetTaxesForYear(int y)
    {
        // With no table, the current amount is kept as the year's tax.
        if (taxesByYear == null || taxesByYear.Length == 0)
            return taxes; // fallback sur la valeur existante

        int idx = Mathf.Clamp(y - 1, 0, taxesByYear.Length - 1); // année 1 -> index 0
        // Negative table entries are raised to 0.
        return Mathf.Max(0, taxesByYear[idx]);
    }
        
    public void ApplyTaxesForCurrentYear()
    {
        Taxes = GetTaxesForYear(year); // déclenche déjà l’event OnTaxesChanged via le setter
    }
}

/// <summary>
/// A tutorial text paired with a world position. TextArea gives it a two-to-three-line edit box in
/// the inspector.
/// </summary>
[System.Serializable]
public class TutorialTextEntry
{
    [TextArea(2, 3)]
    public string text;
    public Vector3 worldPosition;
}
