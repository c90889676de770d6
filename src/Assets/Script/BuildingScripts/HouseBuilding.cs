/*
 * Computes and pays out the gold a house earns each cycle, and plays the matching feedback.
 * ComputeGoldBreakdown starts from an artifact-adjusted base income and adds gold from producing
 * neighbour resource buildings that output to this house. It then multiplies that sum by a chain
 * of conditional bonuses, records which artifacts contributed, and returns a GoldBreakdown.
 * CalculateAndShowGoldGainCoroutine adds that income to the game's gold, flies coins and shows a
 * popup. ProductionCalculationAndDisplay rebuilds inbound connections and tells the chain animator
 * whether the house is active, and OnCursed marks the tile and refreshes its neighbours. A cursed
 * tile earns nothing unless it counts as empowered under the current artifact context.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;

public class HouseBuilding : BuildingBase
{
    [Header("Pop")]
    [SerializeField][Range(1.0f, 1.15f)]    private float popScale = 1.025f; // ~1.01–1.04 recommandé
    [SerializeField][Range(0.01f, 0.5f)]    private float popUpDuration = 0.14f;
    [SerializeField][Range(0.01f, 0.8f)]    private float popDownDuration = 0.18f;
    [SerializeField] private Ease popUpEase = Ease.OutSine;
    [SerializeField] private Ease popDownEase = Ease.InOutSine;

    [Header("Rotation punch")]
    [SerializeField][Range(0f, 6f)]         private float rotPunch = 1.2f;
    [SerializeField][Range(0.01f, 0.8f)]    private float rotPunchDuration = 0.22f;
    [SerializeField][Range(1, 20)]          private int rotPunchVibrato = 6;
    [SerializeField][Range(0f, 1f)]         private float rotPunchElasticity = 0.6f;

    [Header("Glow")]
    [SerializeField] private Color glowColor = new Color(1f, 0.95f, 0.75f, 1f);
    [SerializeField][Range(0.01f, 0.5f)]    private float glowInDuration = 0.1f;
    [SerializeField][Range(0.01f, 1f)]      private float glowOutDuration = 0.22f;
    [SerializeField] private Ease glowInEase = Ease.OutSine;
    [SerializeField] private Ease glowOutEase = Ease.InSine;

    /// <summary>
    /// Instantiated under the main canvas when gold is gained; the popup is only shown if the
    /// prefab carries a HouseGainGold component.
    /// </summary>
    public GameObject houseGainGoldPrefab;

    //<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
    //*******************FEEDBACK

    [Header("Gold feedback")]
    private Color _baseColor;
    private bool _feedbackInited = false;

    /// <summary>
    /// Captures the sprite colour once, as the colour the glow fades back to. If spriteRenderer is
    /// missing, _baseColor keeps its default value.
    /// </summary>
    private void Awake()
    {
        if (spriteRenderer != null)
        {
            _baseColor = spriteRenderer.color;
        }
        else
        {
            Debug.LogWarning("[HouseBuilding] spriteRenderer is null on " + name);
        }
    }

    /// <summary>
    /// Plays a scale pop, a small Z rotation punch and a colour glow on the sprite's transform and
    /// renderer.
    /// </summary>
    private void PlayGoldGainFeedback()
    {
        // Bump front avec punch
        Transform t = spriteRenderer.transform;

        // Safety : évite les chevauchements
        t.DOKill(true);
        // The colour tween is killed without completing, but the glow-out step below always
        // returns the colour to the captured _baseColor.
        spriteRenderer.DOKill();

        // Set base rot à 0 pour ne pas accumuler
        t.localRotation = Quaternion.identity;

        // This is read after DOKill(true), so a pop still running has already jumped to its end.
        // It is therefore the resting scale, and repeated calls do not make the sprite grow step
        // by step.
        Vector3 baseScale = t.localScale;

        // Targeting the transform lets the next call's t.DOKill find and complete this whole
        // sequence.
        Sequence seq = DOTween.Sequence().SetTarget(t);

        // 1) Scale pop
        seq.Append(t.DOScale(baseScale * popScale, popUpDuration).SetEase(popUpEase));
        // With default values, the up step ends at 0.14 s and the down step at 0.32 s.
        seq.Append(t.DOScale(baseScale, popDownDuration).SetEase(popDownEase));

        // 2) Rotation punch
        if (rotPunch > 0.001f)
        {
            // Join starts at the position of the most recent Append, which is the pop-down step,
            // so the punch begins 0.14 s in and ends at 0.36 s with defaults. The 0.001 threshold
            // skips the punch when the slider is effectively zero.
            seq.Join(t.DOPunchRotation(new Vector3(0, 0, rotPunch), rotPunchDuration, rotPunchVibrato, rotPunchElasticity));
        }

        // 3) Glow pendant le pop (en même temps que le bump)
        seq.Join(spriteRenderer.DOColor(glowColor, glowInDuration).SetEase(glowInEase));
        // Append places this after the longest step so far. With defaults that is the punch ending
        // at 0.36 s, so the glow fades back from 0.36 s to 0.58 s.
        seq.Append(spriteRenderer.DOColor(_baseColor, glowOutDuration).SetEase(glowOutEase));
    }

    //*********************************************
    //<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

    public GoldBreakdown ComputeGoldBreakdown()
    {
        // Every multiplier and base value used below is read from this context.
        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();

        GoldBreakdown result = new GoldBreakdown
        {
            usedArtifacts = new List<ArtifactId>(),
            providerLines = new List<ProviderGoldLine>()
        };

        // This early return leaves every field at its default: zero final income and zero
        // multipliers. No artifacts are flashed on this path.
        if (tileNode == null || (tileNode.state == TileState.Cursed && !tileNode.IsEmpoweredLike(ctx)))
            return result;

        // A tile that is cursed but empowered-like reaches this line and gets 1.2. This multiplier
        // scales provider lines only and is not part of the final product.
        result.empowerMultiplier = tileNode.IsEmpoweredLike(ctx) ? 1.2f : 1f;

        int baseIncome = Mathf.RoundToInt(ctx.baseHouseIncome);
        result.baseIncome = baseIncome;

        // The base-income artifact counts as used only when the context value exceeds the game's
        // own base income.
        if (baseIncome > GameManager.Instance.baseIncome) result.usedArtifacts.Add(ArtifactId.HouseBaseIncome);

        // These are copied before the provider pass because ComputeProviderIncomeWithArtifats
        // reads them back from result.
        result.resourceLevel1Multiplier = ctx.resourceLevel1Multiplier;
        result.resourceLevel2Multiplier = ctx.resourceLevel2Multiplier;
        result.resourceLevel3Multiplier = ctx.resourceLevel3Multiplier;
        result.resourceLevel4Multiplier = ctx.resourceLevel4Multiplier;

        // Fills providerLines and the four per-level gold totals that feed the final sum.
        ComputeProviderIncomeWithArtifats(ref result, ctx);

        // ----- Conditional multipliers -----

        result.adjacentWaterMultiplier = tileNode.IsAdjacentToWater() ? ctx.houseAdjacentWaterBonusMultiplier : 1f;
        // Each multiplier below is 1 when its condition fails. Its artifact is recorded only when
        // the applied value exceeds 1, so a value of 1 or less is never listed, even though it
        // still enters the product.
        if (result.adjacentWaterMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HousesAdjacentWater);

        result.adjacentEmpowerMultiplier = tileNode.IsAdjacentToEmpower() ? ctx.houseAdjacentEmpowerBonusMultiplier : 1f;
        if (result.adjacentEmpowerMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseAdjacentEmpowered);

        result.adjacentCursedMultiplier = tileNode.IsAdjacentToCurse() ? ctx.houseAdjacentCursedBonusMultiplier : 1f;
        if (result.adjacentCursedMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseAdjacentCursed);

        // Passes six as the neighbour-building count for the fully-surrounded bonus.
        result.fullySurroundedMultiplier = tileNode.IsAdjacentToXBuildings(6) ? ctx.houseFullySurroundedBonusMultiplier : 1f;
        if (result.fullySurroundedMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseFullySurrounded);

        result.notAdjacentToHouseMultiplier = !tileNode.IsAdjacentToHouse() ? ctx.houseNotAdjacentToHouseBonusMultiplier : 1f;
        if (result.notAdjacentToHouseMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseNotAdjacentToHouse);

        result.notOnPlainMultiplier = tileNode.tileType != TileType.Prairie ? ctx.houseNotOnPlainBonusMultiplier : 1f;
        if (result.notOnPlainMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseNotOnPlain);

        // Needs exactly six neighbours whose building name matches "carrot_farm", ignoring case;
        // five matches give 1.
        result.houseSixCarrotInputsIncomeMultiplier = CountAdjacentBuildingsByName("carrot_farm") == 6 ? ctx.houseSixCarrotInputsIncomeMultiplier : 1f;
        if (result.houseSixCarrotInputsIncomeMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.House6CarrotInputs_x10);

        result.houseGoldenRatioAllMultiplier = 1f;
        // Counts the distinct tile types under every house on the map, this one included. For
        // example, houses on Prairie, Forest and Water give 3, which meets a required count of 3.
        if (ctx.houseGoldenRatioAllMultiplier > 1f &&
            ctx.houseGoldenRatioRequiredBiomeCount > 0 &&
            GetDistinctHouseBiomesCount() >= ctx.houseGoldenRatioRequiredBiomeCount)
        {
            result.houseGoldenRatioAllMultiplier = ctx.houseGoldenRatioAllMultiplier;
            result.usedArtifacts.Add(ArtifactId.HouseGoldenRatioAll);
        }

        // Counts the distinct tile types among this tile's neighbours, whether or not they hold a
        // building.
        result.houseAdjacentMultiplesBiomesMultiplier =
            (ctx.houseAdjacentMultipleBiomesRequiredCount > 0
            && GetDistinctAdjacentBiomesCount() >= ctx.houseAdjacentMultipleBiomesRequiredCount)
            ? ctx.houseAdjacentMultipleBiomesIncomeMultiplier
            : 1f;
        if (result.houseAdjacentMultiplesBiomesMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseAdjacentMultiplesBiomes);

        // This is true when any other house on the map has the same cell y as this one. No
        // artifact id is recorded for it.
        result.houseOnSameLineMultiplier = MapManager.Instance.graph.Values.Any(n =>
            n != null &&
            n != tileNode &&
            n.buildingGameObject != null &&
            n.buildingGameObject.GetComponent<HouseBuilding>() != null &&
            n.cellPosition.y == tileNode.cellPosition.y) ? ctx.houseOnSameLineMultiplier : 1f;

        // This includes this house whenever its tile holds the HouseBuilding, so the else branch
        // covers only a house whose tile is not in the graph.
        var allHouses = MapManager.Instance.graph.Values
            .Where(n => n != null && n.buildingGameObject != null && n.buildingGameObject.GetComponent<HouseBuilding>() != null)
            .ToList();

        if (allHouses.Count > 0)
        {
            var rows = allHouses.GroupBy(n => n.cellPosition.y).ToList();
            int maxCount = rows.Max(g => g.Count());
            // Example: rows y=0 and y=3 hold two houses each and y=5 holds one. maxCount is 2, and
            // the lower key, 0, becomes the best row.
            float bestRowY = rows.Where(g => g.Count() == maxCount).Min(g => g.Key); // si égalité -> ligne la plus basse

            bool onBestRow = Mathf.Approximately(tileNode.cellPosition.y, bestRowY);

            result.houseOnBestRowMultiplier = onBestRow ? ctx.houseBestRowIncomeBonusMultiplier : 1f;
        }
        else
        {
            result.houseOnBestRowMultiplier = 1f;
        }

        if (result.houseOnBestRowMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseBestRow);

        // Requires both Forest and Water among the neighbours, not just one of them.
        result.adjacentWaterForestMultiplier = tileNode.IsAdjacentToAllTileTypes(TileType.Forest, TileType.Water) ? ctx.houseAdjacentWaterForestMultiplier : 1f;
        if (result.adjacentWaterForestMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HousesAdjacentWaterForest);

        // Reads PlacedOnTurn through the tile's building, so a house placed on turn 4 or later
        // qualifies and one placed on turn 3 does not.
        result.builtAfterTurn3Multiplier = tileNode.buildingGameObject.GetComponent<HouseBuilding>().PlacedOnTurn > 3 ? ctx.houseBuiltAfterTurn3BonusMultiplier : 1f;
        if (result.builtAfterTurn3Multiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseBuiltAfterTurn3);

        result.allTier4BuildingsMultiplier = 1f;
        if (ctx.houseAllTier4BuildingsMultiplier > 1f && HasAllTier4Buildings())
        {
            result.allTier4BuildingsMultiplier = ctx.houseAllTier4BuildingsMultiplier;
            result.usedArtifacts.Add(ArtifactId.HouseAllTier4Buildings);
        }

        result.noFrozenMultiplier = CarouselManager.Instance.NoCardsMarkedForFrozen() ? ctx.houseNoFrozenMultiplier : 1f;
        if (result.noFrozenMultiplier > 1f) result.usedArtifacts.Add(ArtifactId.HouseNoFrozen);

        // Taken from the runtime manager rather than the context. It is recorded as used when it
        // exceeds 1.
        result.houseIncomeBonusFromExploration = ArtifactRuntimeManager.Instance.GetAllHousesExplorationIncomeMultiplier();
        if (result.houseIncomeBonusFromExploration > 1f) result.usedArtifacts.Add(ArtifactId.HouseIncomeExploration);

        // ----- Final -----
        float final =
            (result.baseIncome + result.resourceLevel1Gold + result.resourceLevel2Gold + result.resourceLevel3Gold + result.resourceLevel4Gold)
            * result.adjacentWaterMultiplier
            * result.adjacentEmpowerMultiplier
            * result.adjacentCursedMultiplier
            * result.fullySurroundedMultiplier
            * result.notAdjacentToHouseMultiplier
            * result.notOnPlainMultiplier
            * result.houseSixCarrotInputsIncomeMultiplier
            * result.houseGoldenRatioAllMultiplier
            * result.houseAdjacentMultiplesBiomesMultiplier
            * result.allTier4BuildingsMultiplier
            * result.houseOnSameLineMultiplier
            * result.houseOnBestRowMultiplier
            * result.adjacentWaterForestMultiplier
            * result.builtAfterTurn3Multiplier
            * result.noFrozenMultiplier
            * result.houseIncomeBonusFromExploration;

        // Mathf.RoundToInt sends halves to the even integer. Base 5 plus provider gold 4 is 9, and
        // with only a 1.5 water bonus 9 × 1.5 = 13.5 gives 14.
        result.finalGoldIncome = Mathf.RoundToInt(final);
        // Logs the full breakdown, with enums written as their names.
        Debug.Log(JsonConvert.SerializeObject(result, Formatting.Indented, new JsonSerializerSettings
        {
            Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() }
        }));
        // Flashes every artifact id gathered above. Duplicates are possible only where an id is
        // added without a Contains check.
        ArtifactManager.Instance.FlashArtifacts(result.usedArtifacts);

        return result;
    }

    /// <summary>
    /// Builds one ProviderGoldLine per output resource of each neighbour that is producing and
    /// outputs to this house. It then adds each line's rounded gold to its level total and records
    /// the level and Illegal Aging artifacts without duplicates.
    /// </summary>
    private void ComputeProviderIncomeWithArtifats(ref GoldBreakdown result, ArtifactContext ctx)
    {
        // The query is lazy and runs in the foreach below, so it reads each neighbour's
        // isProducing at that moment.
        var providers = tileNode.neighbors
            .Select(n => n.buildingGameObject?.GetComponent<ResourceBuilding>())
            .Where(rb => rb != null && rb.isProducing && rb.ProvidesOutputTo(this));

        foreach (ResourceBuilding provider in providers)
        {
            // A provider without output resources adds no line.
            var resources = provider.buildingData?.outputResources;
            if (resources == null) continue;

            // Artifact: Illegal Aging (allows multi-provider effect)
            bool illegalAging = provider.IsIllegalAgingOverrideActive;
            // The 0.6 factor applies to every resource of this provider, not to the house total.
            float illegalAgingReducer = illegalAging ? 0.6f : 1f;              // -40%

            // Log de l'artefact utilisé une seule fois, même avec plusieurs providers
            if (illegalAging && !result.usedArtifacts.Contains(ArtifactId.IllegalAging))
                result.usedArtifacts.Add(ArtifactId.IllegalAging);

            foreach (ResourceData res in resources)
            {
                if (res == null) continue;

                // Levels outside 1–4 use 1. Their line is still listed, but the switch below adds
                // their gold to no level total, so it does not reach finalGoldIncome.
                float levelMul = res.ResourceLevel switch
                {
                    1 => result.resourceLevel1Multiplier,
                    2 => result.resourceLevel2Multiplier,
                    3 => result.resourceLevel3Multiplier,
                    4 => result.resourceLevel4Multiplier,
                    _ => 1f
                };

                // Example: goldGain 5, a level-2 multiplier of 1.5, empowered 1.2 and Illegal
                // Aging 0.6 give 1.2 × 1.5 × 0.6 = 1.08.
                float finalMul = result.empowerMultiplier * levelMul * illegalAgingReducer;

                // Continuing the example, 5 × 1.08 = 5.4 rounds to 5. Each line is rounded before
                // it is summed, so level totals are sums of rounded values.
                int finalGold = Mathf.RoundToInt(res.goldGain * finalMul);

                // --- NOTE ---
                string note = "";
                // Joins notes with " • ". The note stays empty when no modifier applied.
                void AddNote(string text)
                {
                    if (string.IsNullOrEmpty(note)) note = text;
                    else note += " • " + text;
                }

                if (illegalAging) AddNote("Illegal Aging (-40%)");
                // Formats, for example, as "Craftsmanship L2 (x1.50)".
                if (levelMul > 1f) AddNote($"Craftsmanship L{res.ResourceLevel} (x{levelMul:F2})");
                if (result.empowerMultiplier > 1f) AddNote($"Empowered (x{result.empowerMultiplier:F2})");

                var line = new ProviderGoldLine
                {
                    provider = provider.buildingData.buildingName,
                    resource = res.resourceName,
                    level = res.ResourceLevel,
                    baseGold = res.goldGain,
                    multiplier = finalMul,
                    finalGold = finalGold,
                    note = note
                };
                result.providerLines.Add(line);

                // accumulate by level
                switch (res.ResourceLevel)
                {
                    case 1: result.resourceLevel1Gold += finalGold; break;
                    case 2: result.resourceLevel2Gold += finalGold; break;
                    case 3: result.resourceLevel3Gold += finalGold; break;
                    case 4: result.resourceLevel4Gold += finalGold; break;
                }

                // log artifacts utilisés (si levelMul a servi)
                if (levelMul > 1f)
                {
                    // Each level artifact is added at most once, however many resources used it.
                    ArtifactId levelArtId = res.ResourceLevel switch
                    {
                        1 => ArtifactId.ResourceL1Multiplier,
                        2 => ArtifactId.ResourceL2Multiplier,
                        3 => ArtifactId.ResourceL3Multiplier,
                        4 => ArtifactId.ResourceL4Multiplier,
                        _ => ArtifactId.None
                    };
                    if (levelArtId != ArtifactId.None && !result.usedArtifacts.Contains(levelArtId))
                        result.usedArtifacts.Add(levelArtId);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds this house's inbound connections from the given neighbour list and reports active
    /// or inactive to the chain animator. Unlike the gold calculation, it does not check
    /// isProducing.
    /// </summary>
    public override void ProductionCalculationAndDisplay(List<TileNode> neighbors)
    {
        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();

        // A cursed, non-empowered house drops its connections and reports inactive before any
        // neighbour is examined.
        if (tileNode != null && tileNode.state == TileState.Cursed && !tileNode.IsEmpoweredLike(ctx)) { ResetInboundConnexion();
            ChainActivationAnimator.Instance?.NotifyHouseInactive(this);
            Debug.Log("HouseBuilding Cancel (cursed, no artifact) → " + this.transform.name);
            return; 
        }

        Debug.Log("HouseBuilding Calculation for: " + this.transform.name);

        // Clearing first drops connections from neighbours that no longer provide, before matching
        // ones are re-activated below.
        ResetInboundConnexion();

        bool houseProd = false;

        // Uses the neighbours passed in, not tileNode.neighbors.
        foreach (TileNode tile in neighbors)
        {
            if (tile.buildingGameObject)
            {
                ResourceBuilding building = tile.buildingGameObject.GetComponent<ResourceBuilding>();
                if (building!= null && building.ProvidesOutputTo(this))
                {
                    ActivateInboundConnexion(building);
                    houseProd = true;
                }
            }
        }

        // ✅ Déclenche l’animation chaîne (si le manager existe dans la scène)
        if (houseProd)
        {
            ChainActivationAnimator.Instance?.NotifyHouseActive(this);
        }
        else
        {
            ChainActivationAnimator.Instance?.NotifyHouseInactive(this);
        }
    }

    /// <summary>
    /// Pays this house's income once: it validates the tile, computes the breakdown, adds gold,
    /// shows coins and a popup, then waits two seconds.
    /// </summary>
    public IEnumerator CalculateAndShowGoldGainCoroutine()
    {
        Debug.Log($"[House] CalculateAndShowGoldGainCoroutine START for {name}");
        // The context is used only for the curse check here; ComputeGoldBreakdown builds its own.
        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();

        if (tileNode == null)
        {
            Debug.Log("[House] tileNode is NULL → no gain");
            yield break;
        }

        if (tileNode.state == TileState.Cursed && !tileNode.IsEmpoweredLike(ctx))
        {
            Debug.Log($"[House] tileNode is CURSED & not empowered → no gain (state={tileNode.state})");
            yield break;
        }

        GoldBreakdown breakdown = ComputeGoldBreakdown();
        Debug.Log($"[House] Breakdown finalGoldIncome = {breakdown.finalGoldIncome}");

        // Zero or negative income leaves gold unchanged and shows nothing.
        if (breakdown.finalGoldIncome <= 0)
        {
            Debug.Log("[House] finalGoldIncome <= 0 → no gain");
            yield break;
        }

        int gain = breakdown.finalGoldIncome;

        int oldGold = GameManager.Instance.Gold;
        // Coins fly from the house's world position, but the gold is added at once rather than
        // when the animation ends.
        CoinFlyAnimator.Instance?.FlyCoins(transform.position, gain);
        GameManager.Instance.Gold += gain;
        Debug.Log($"[House] GOLD {oldGold} -> {GameManager.Instance.Gold} (gain = {gain})");

        List<HouseGainGold> houseInstances = new List<HouseGainGold>();

        if (houseGainGoldPrefab && CanvasManager.Instance && CanvasManager.Instance.MainCanvas)
        {
            // Projects the house into screen space with the main camera so the popup sits over it
            // on the canvas.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);

            GameObject go = Instantiate(
                houseGainGoldPrefab,
                CanvasManager.Instance.MainCanvas.transform,
                false
            );
            go.GetComponent<RectTransform>().position = new Vector3(screenPos.x, screenPos.y, 0);

            HouseGainGold hg = go.GetComponent<HouseGainGold>();
            if (hg != null)
            {
                // The popup is given a 2.5 s duration, matching the 2.5 s rise below.
                hg.ShowText(gain, null, 2.5f);
                houseInstances.Add(hg);
                Debug.Log("[House] Spawned HouseGainGold popup");
            }
            else
            {
                Debug.LogWarning("[House] HouseGainGold component missing on prefab");
            }
        }
        else
        {
            Debug.LogWarning("[House] No popup (houseGainGoldPrefab or CanvasManager/MainCanvas is null)");
        }

        // The list holds at most one popup.
        foreach (HouseGainGold hg in houseInstances)
        {
            hg.MoveUpInSeconds(2.5f);
        }

        // The coroutine ends after 2 s, while the popup keeps moving until 2.5 s.
        yield return new WaitForSeconds(2f);
        Debug.Log("[House] CalculateAndShowGoldGainCoroutine END");
    }

    public override void OnCursed()
    {
        // A house with no tile does nothing when cursed.
        if (tileNode == null) return;

        // 1) Marqueur de tuile (utile pour le rendu + IsAdjacentToCurse)
        tileNode.state = TileState.Cursed;

        // 2) La House ne fait pas de tick → elle n'a pas d’ActiveConnexion persistant.
        //    On coupe l’état interne pour éviter un PropagationTicker qui tenterait un Tick dessus.
        ResetInboundConnexion();

        // 3) Prévenir les voisins (building + pipe) pour qu’ils recalculent et breakent leurs connexions
        RefreshBoundConnectionsAround(tileNode);
    }

    /// <summary>
    /// Reports whether any neighbour is producing and outputs to this house. Unlike the gold
    /// calculation, any cursed state returns false, even when the tile is empowered-like.
    /// </summary>
    public bool HasActiveProviders()
    {
        if (tileNode == null) return false;
        if (tileNode.state == TileState.Cursed) return false;

        return tileNode.neighbors
            .Select(n => n.buildingGameObject
                        ? n.buildingGameObject.GetComponent<ResourceBuilding>()
                        : null)
            .Any(rb => rb && rb.isProducing && rb.ProvidesOutputTo(this));
    }

    /// <summary>
    /// Counts providers, not resources. A provider with two matching outputs counts once, and names
    /// are compared case-sensitively.
    /// </summary>
    private int CountActiveResourceInputs(string resourceName)
    {
        if (tileNode == null || string.IsNullOrEmpty(resourceName)) return 0;

        var providers = tileNode.neighbors
            .Select(n => n.buildingGameObject?.GetComponent<ResourceBuilding>())
            .Where(rb => rb != null
                      && rb.isProducing
                      && rb.ProvidesOutputTo(this));

        int count = 0;
        foreach (var rb in providers)
        {
            var res = rb.buildingData?.outputResources;
            if (res == null) continue;

            bool matches = res.Any(r => r != null &&
                string.Equals(r.resourceName, resourceName, System.StringComparison.Ordinal));

            if (matches) count++;
        }

        return count;
    }

    /// <summary>
    /// Matches any neighbouring BuildingBase by building name, ignoring case; empty neighbour tiles
    /// are skipped.
    /// </summary>
    private int CountAdjacentBuildingsByName(string buildingName)
    {
        if (tileNode == null || string.IsNullOrEmpty(buildingName)) return 0;

        int count = 0;
        foreach (var n in tileNode.neighbors)
        {
            var go = n.buildingGameObject;
            if (!go) continue;

            var b = go.GetComponent<BuildingBase>();
            if (b && b.buildingData != null &&
                string.Equals(b.buildingData.buildingName, buildingName, System.StringComparison.OrdinalIgnoreCase))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns 0 when the map or its graph is missing.
    /// </summary>
    private int GetDistinctHouseBiomesCount()
    {
        if (MapManager.Instance == null || MapManager.Instance.graph == null) return 0;

        return MapManager.Instance.graph.Values
            .Where(n => n != null && n.buildingGameObject != null && n.buildingGameObject.GetComponent<HouseBuilding>() != null)
            .Select(n => n.tileType)
            .Distinct()
            .Count();
    }

    /// <summary>
    /// Null neighbours are skipped, and the set keeps each tile type once.
    /// </summary>
    private int GetDistinctAdjacentBiomesCount()
    {
        if (tileNode == null || tileNode.neighbors == null) return 0;

        var set = new HashSet<TileType>();

        foreach (var n in tileNode.neighbors)
        {
            if (n == null) continue;
            set.Add(n.tileType);
        }

        return set.Count;
    }

    /// <summary>
    /// Returns true only if every building definition in the database with at least one level-4
    /// output resource also appears among the buildings placed on the map.
    /// </summary>
    private bool HasAllTier4Buildings()
    {
        if (BuildingDatabase.Instance == null || MapManager.Instance == null)
            return false;

        // 1) Liste de tous les buildings T4 (à partir de la DB des BuildingData)
        List<BuildingData> tier4Buildings = BuildingDatabase.Instance.buildings
            .Where(b => b != null &&
                        b.outputResources != null &&
                        b.outputResources.Any(r => r != null && r.ResourceLevel == 4))
            .ToList();

        // An empty tier-4 list returns false here rather than letting All return true for an empty
        // list.
        if (tier4Buildings.Count == 0)
            return false; // rien à exiger → buff jamais déclenché

        // 2) Ensemble des BuildingData effectivement posés
        List<BuildingData> ownedBuildings = MapManager.Instance.graph.Values
            .Where(n => n?.buildingGameObject != null)
            .Select(n => n.buildingGameObject.GetComponent<BuildingBase>())
            .Where(b => b != null && b.buildingData != null)
            .Select(b => b.buildingData)
            .Distinct()
            .ToList();

        // 3) Check : chaque bâtiment T4 de la DB doit exister sur la carte
        return tier4Buildings.All(t4 => ownedBuildings.Contains(t4));
    }
}
