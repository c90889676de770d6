/*
 * A building on a tile that produces when each input resource reaches it from a producing
 * neighbour bound to it, and that binds up to one or two neighbouring consumers of its own.
 * Capacity comes from the tile: none when there is no tile or it is cursed and not empowered-like,
 * two when empowered-like, otherwise one. boundConsumers is the link state: a producer feeds a
 * consumer only while producing and while that consumer is in its list, which ProvidesOutputTo
 * exposes to neighbours during their own production check. Output dots show capacity, filled slots
 * and, in yellow, that a higher-priority unbound consumer exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class ResourceBuilding : BuildingBase
{
    [Header("Production")]
    public bool isProducing = false;

    // pour ne m'envoyer incoming-propagate qu'au rising edge
    private bool _wasProducing = false;

    [Header("Output Dot")]
    [SerializeField] private List<SpriteRenderer> outputDots = new List<SpriteRenderer>();

    [Header("Bound Consumers")]
    [SerializeField] private List<BuildingBase> boundConsumers = new List<BuildingBase>();
    private int currentConsumerIndex = -1;
    public event System.Action OnConsumerCycled;

    /// <summary>
    /// Empowered-like is checked before cursed, so a cursed tile that still counts as
    /// empowered-like gets two slots.
    /// </summary>
    private int GetCurrentMaxConsumers(ArtifactContext ctx)
    {
        if (tileNode == null) return 0;

        if (tileNode.IsEmpoweredLike(ctx)) return 2;
        if (tileNode.state == TileState.Cursed) return 0;

        return 1;
    }

    public int GetCurrentMaxConsumers()
    {
        var ctx = ArtifactManager.Instance.BuildContext();
        return GetCurrentMaxConsumers(ctx);
    }

    public bool IsIllegalAgingOverrideActive { get; private set; } = false;

    public int BoundConsumersCount
    {
        get
        {
            // Reading this prunes destroyed consumers from the list as a side effect.
            boundConsumers.RemoveAll(c => c == null);
            return boundConsumers.Count;
        }
    }

    public int BoundConsumersCountClamped
    {
        get
        {
            boundConsumers.RemoveAll(c => c == null);
            var ctx = ArtifactManager.Instance.BuildContext();
            // The list can exceed capacity between production passes; for example, two bound after
            // losing empowerment gives min(2, 1) = 1.
            int maxNow = GetCurrentMaxConsumers(ctx);
            return Mathf.Min(boundConsumers.Count, maxNow);
        }
    }

    public bool HasBetterConsumerCandidate()
    {
        return TryEvaluateBetterConsumer(out bool hasBetter) && hasBetter;
    }

    #region Consumption / Production
    public override void ProductionCalculationAndDisplay(List<TileNode> neighbors)
    {
        var ctx = ArtifactManager.Instance.BuildContext();
        
        // Without a tile, or on a cursed tile that is not empowered-like, inbound links are
        // cleared and production stops.
        if (tileNode == null) { ResetInboundConnexion(); UpdateProductionState(false); return; }

        if (tileNode.state == TileState.Cursed && !tileNode.IsEmpoweredLike(ctx)) { ResetInboundConnexion(); UpdateProductionState(false); return; }

        int maxNow = GetCurrentMaxConsumers(ctx);
        // Keeps the first maxNow bindings when capacity has shrunk.
        if (boundConsumers.Count > maxNow) boundConsumers.RemoveRange(maxNow, boundConsumers.Count - maxNow);

        // OutputNetwork Evaluation

        var localResourceProducers = neighbors
            .Where(n => n.buildingGameObject != null)
            .Select(n => n.buildingGameObject.GetComponent<ResourceBuilding>())
            .Where(rb => rb != null)
            .ToList();

        // si Producer n'en as pas pas besoin
        if (buildingData.inputResources == null || buildingData.inputResources.Length == 0)
        {
            // A building with no inputs always produces and takes no inbound links.
            ResetInboundConnexion();
            UpdateProductionState(true);
            return;
        }

        // A neighbour counts as a supplier only if it is producing, has this building bound, and
        // outputs at least one resource this building needs.
        var currentOutputBindings = localResourceProducers
            .Where(rb =>
                rb != null &&
                rb.ProvidesOutputTo(this) &&
                rb.buildingData?.outputResources != null &&
                rb.buildingData.outputResources.Any(output => buildingData.inputResources.Contains(output))
            )
            .ToList();

        // Links are rebuilt from scratch on every pass, so a supplier that unbound this building
        // loses its link.
        ResetInboundConnexion();

        foreach (var producer in currentOutputBindings)
        {
            ActivateInboundConnexion(producer);
        }

        var providedByBoundAndProducing = currentOutputBindings
            .Where(rb => rb.isProducing && rb.buildingData?.outputResources != null)
            .SelectMany(rb => rb.buildingData.outputResources)
            .ToHashSet();

        // All inputs must be covered, each by any supplier: inputs {A,B} pass with one supplier
        // giving A and another giving B, but fail with only A. The check reads neighbours' current
        // isProducing, so along a chain the result depends on whether suppliers were evaluated
        // first.
        bool hasAllResources = buildingData.inputResources.All(req => providedByBoundAndProducing.Contains(req));

        // gameplay en soit
        bool hasIllegalAgingArtifact = Is("aging_cellar") && ArtifactManager.Instance.OwnedArtifacts.Any(a => a != null && a.id == ArtifactId.IllegalAging);
        // The override applies only to a building named aging_cellar, matched case-insensitively,
        // while the IllegalAging artifact is owned and inputs are missing.
        IsIllegalAgingOverrideActive = hasIllegalAgingArtifact && !hasAllResources;
        bool canProduce = hasAllResources || IsIllegalAgingOverrideActive;

        UpdateProductionState(canProduce);
        RefreshOutputIndicators();
    }

    private void UpdateProductionState(bool canProduce)
    {
        // Artifact hooks fire only on the false-to-true transition, not on every pass that keeps
        // producing.
        bool becameProducing = !_wasProducing && canProduce;
        Debug.Log($"UpdateProductionState _wasProducing:{_wasProducing} canProduce:{canProduce} ${becameProducing} becameProducing");

        isProducing = canProduce;
        _wasProducing = isProducing;

        RefreshOutputIndicators();

        if (becameProducing)
        {
            ArtifactRuntimeManager.Instance?.OnBuildingBecameProducing(this);
        }
    }

    private void RefreshOutputIndicators()
    {
        var ctx = ArtifactManager.Instance.BuildContext();

        if (outputDots == null || outputDots.Count == 0) return;

        if (tileNode == null)
        {
            foreach (var dot in outputDots)
                if (dot != null) dot.gameObject.SetActive(false);

            return;
        }

        if (tileNode.state == TileState.Cursed && !tileNode.IsEmpoweredLike(ctx))
        {
            foreach (var dot in outputDots)
                if (dot != null) dot.gameObject.SetActive(false);

            return;
        }

        int maxNow = GetCurrentMaxConsumers(ctx);

        // Filled slots count bound consumers only while producing, capped at capacity.
        int filled = isProducing ? boundConsumers.Count : 0;
        filled = Mathf.Min(filled, maxNow);

        for (int slot = 0; slot < outputDots.Count; slot++)
        {
            SpriteRenderer dot = outputDots[slot];
            if (dot == null) continue;

            // Dots past capacity are hidden, so an empowered building shows two dots and a normal
            // one shows one.
            bool slotVisible = slot < maxNow;
            dot.gameObject.SetActive(slotVisible);

            if (!slotVisible) continue;

            dot.transform.localScale = Vector3.one;
            dot.color = (slot < filled) ? Color.green : Color.gray;
        }

        if (!isProducing) return;
        if (maxNow <= 0) return;

        if (!TryEvaluateBetterConsumer(out bool hasBetter))
            return;

        if (!hasBetter)
            return;

        // Example with two slots, producing, and a better candidate: one bound consumer gives a
        // green dot and a yellow empty slot; two bound turn the second green dot yellow.
        if (filled < maxNow)
        {
            int slot = filled;
            if (slot >= 0 && slot < outputDots.Count && outputDots[slot] != null)
                outputDots[slot].color = Color.yellow;

            return;
        }

        int last = Mathf.Clamp(filled - 1, 0, maxNow - 1);
        if (last >= 0 && last < outputDots.Count && outputDots[last] != null)
            outputDots[last].color = Color.yellow;
    }


    /// <summary>
    /// returns true only if consumers can be evaluated
    /// hasBetter is true if there exists an unbound candidate with priority > max bound priority
    /// (unbound candidates count as priority 0)
    /// </summary>
    private bool TryEvaluateBetterConsumer(out bool hasBetter)
    {
        hasBetter = false;

        if (!isProducing) return false;
        if (tileNode == null) return false;

        var ctx = ArtifactManager.Instance.BuildContext();
        int maxNow = GetCurrentMaxConsumers(ctx);

        if (tileNode.state == TileState.Cursed && !tileNode.IsEmpoweredLike(ctx))
            return false;

        if (maxNow <= 0)
            return false;

        var allPossibleConsumers = GetPossibleConsumers(tileNode.neighbors)
            .Where(c => c != null)
            .Distinct()
            .ToList();

        if (allPossibleConsumers.Count == 0)
            return false;

        // maxBound starts at 0, so with nothing bound only an unbound resource consumer with a
        // positive level counts as better, and a house never does. Example: a bound house (0)
        // against an unbound consumer whose best output level is 2 gives hasBetter true.
        int maxBound = 0;
        if (boundConsumers.Count > 0)
        {
            maxBound = boundConsumers.Max(c => GetConsumerPriority(c));
        }

        var unboundCandidates = allPossibleConsumers
            .Where(c => !boundConsumers.Contains(c))
            .ToList();

        // Returns false, rather than hasBetter false, when every candidate is already bound.
        if (unboundCandidates.Count == 0)
            return false;

        int maxUnbound = unboundCandidates.Max(c => GetConsumerPriority(c));
        hasBetter = maxUnbound > maxBound;
        return true;
    }

    public override void OnPostSpawn()
    {
        // Needs tileNode to be set by the time the building spawns.
        AutoBindLocalConsumers(tileNode.neighbors);
        RefreshOutputIndicators();
    }

    public override void OnEmpowered()
    {
        if (tileNode != null)
            tileNode.state = TileState.Empowered;

        AutoBindLocalConsumers(tileNode.neighbors);
        RefreshBoundConnectionsAround(tileNode);

        RefreshOutputIndicators();
    }

    public void AutoBindLocalConsumers(List<TileNode> neighbors)
    {
        var ctx = ArtifactManager.Instance.BuildContext();
        int maxNow = GetCurrentMaxConsumers(ctx);

        List<BuildingBase> allPossibleConsumers = GetPossibleConsumers(neighbors);

        // on vire d'abord les consumers qui ne sont plus valides
        for (int i = boundConsumers.Count - 1; i >= 0; i--)
        {
            // First drops bindings that are no longer valid, then trims to capacity, then fills
            // free slots in neighbour order, so earlier neighbours win when there are more
            // candidates than slots.
            if (!allPossibleConsumers.Contains(boundConsumers[i]))
                boundConsumers.RemoveAt(i);
        }

        if (boundConsumers.Count > maxNow)
            boundConsumers.RemoveRange(maxNow, boundConsumers.Count - maxNow);

        // borne initial depuis les voisins
        foreach (BuildingBase consumer in allPossibleConsumers)
        {
            if (boundConsumers.Count >= maxNow) break;
            if (!boundConsumers.Contains(consumer))
                boundConsumers.Add(consumer);
        }

        RefreshOutputIndicators();
    }

    public void CycleBoundConsumer()
    {
        var ctx = ArtifactManager.Instance.BuildContext();
        int maxNow = GetCurrentMaxConsumers(ctx);

        var candidates = GetPossibleConsumers(tileNode.neighbors)
            .Where(c => c != null)
            .Distinct()
            .ToList();

        // With no capacity or no candidates, every binding is cleared.
        if (maxNow <= 0 || candidates.Count == 0)
        {
            boundConsumers.Clear();
            currentConsumerIndex = -1;
            TurnManager.Instance.RefreshAllTilesConsumption(true);
            RefreshOutputIndicators();
            return;
        }

        // Bindings outside the current candidates are dropped, so FindIndex below finds the first
        // one.
        boundConsumers = boundConsumers
            .Where(c => c != null && candidates.Contains(c))
            .ToList();

        int start;
        if (boundConsumers.Count > 0)
        {
            // Rotates the window one step past the first bound consumer. Example: candidates
            // [A,B,C] with one slot go A, B, C, A; with two slots [B,C] becomes [C,A].
            start = (candidates.FindIndex(c => c == boundConsumers[0]) + 1) % candidates.Count;
        }
        else
        {
            start = 0;
        }

        int desired = Mathf.Min(maxNow, candidates.Count);

        boundConsumers.Clear();
        for (int k = 0; k < desired; k++)
        {
            int idx = (start + k) % candidates.Count;
            boundConsumers.Add(candidates[idx]);
        }

        currentConsumerIndex = start;

        Debug.Log($"[{name}] Bound -> {string.Join(", ", boundConsumers.Select(b => b.name))}");

        // Every building's consumption is recomputed, because the change affects the supply of
        // both the old and the new consumers.
        TurnManager.Instance.RefreshAllTilesConsumption(true);
        RefreshOutputIndicators();
        OnConsumerCycled?.Invoke();
    }

    public override void OnCursed()
    {
        Debug.Log($"ResourceBuilding OnCursed");

        if (tileNode == null) return;

        tileNode.state = TileState.Cursed;

        var ctx = ArtifactManager.Instance.BuildContext();
        
        // If the context still treats the tile as empowered-like, bindings and production are kept
        // and only refreshed.
        if (tileNode.IsEmpoweredLike(ctx))
        {
            TurnManager.Instance.RefreshAllTilesConsumption(false);
            RefreshOutputIndicators();
            return;
        }

        // Otherwise all links are cut before the global refresh, so consumers stop seeing this
        // building as a supplier.
        boundConsumers.Clear();
        ResetInboundConnexion();

        UpdateProductionState(false);
        RefreshBoundConnectionsAround(tileNode);
        TurnManager.Instance.RefreshAllTilesConsumption(false);
    }

    private List<BuildingBase> GetPossibleConsumers(List<TileNode> neighbors)
    {
        List<BuildingBase> allPossibleConsumers = new List<BuildingBase>();

        var ctx = ArtifactManager.Instance.BuildContext();

        // The result keeps neighbour-list order, which is the order AutoBindLocalConsumers and
        // CycleBoundConsumer bind by.
        foreach (TileNode neighbor in neighbors)
        {
            if (neighbor.buildingGameObject == null) continue;
            var consumer = neighbor.buildingGameObject.GetComponent<BuildingBase>();
            if (consumer == null || consumer == this) continue;

            if (consumer.tileNode != null &&
                consumer.tileNode.state == TileState.Cursed &&
                !consumer.tileNode.IsEmpoweredLike(ctx)) continue;

            // Houses accept any producer; resource buildings qualify only when one of their inputs
            // is among this building's outputs.
            if (consumer is HouseBuilding)
            {
                allPossibleConsumers.Add(consumer);
                continue;
            }

            if (consumer is ResourceBuilding resourceConsumer)
            {
                if (resourceConsumer.buildingData?.inputResources != null &&
                    buildingData?.outputResources != null &&
                    resourceConsumer.buildingData.inputResources.Any(req => buildingData.outputResources.Contains(req)))
                {
                    allPossibleConsumers.Add(consumer);
                }
            }
        }

        return allPossibleConsumers;
    }

    /// <summary>
    /// true if consumer is one of the currently bound consumers
    /// AND this building is producing
    /// </summary>
    public bool ProvidesOutputTo(BuildingBase consumer)
    {
        return isProducing && consumer != null && boundConsumers.Contains(consumer);
    }

    private int GetConsumerPriority(BuildingBase consumer)
    {
        if (consumer == null) return 0;

        // Priority is the highest ResourceLevel among a resource consumer's outputs; houses and
        // buildings without outputs score 0.
        if (consumer is ResourceBuilding rb)
        {
            if (rb.buildingData?.outputResources != null &&
                rb.buildingData.outputResources.Length > 0)
            {
                return rb.buildingData.outputResources.Max(r => r.ResourceLevel);
            }
        }

        return 0;
    }

    public int GetPotentialConsumersCount(List<TileNode> neighbors)
    {
        // Takes an explicit neighbour list, so it can be evaluated against any neighbourhood, not
        // only tileNode's.
        return GetPossibleConsumers(neighbors).Where(c => c != null).Distinct().Count();
    }

    public bool WouldServeAnyConsumer(List<TileNode> neighbors)
    {
        return GetPotentialConsumersCount(neighbors) > 0;
    }
    #endregion

    public bool Is(string buildingName)
    {
        // Case-insensitive name match; false when no data is assigned.
        return buildingData != null &&
               string.Equals(buildingData.buildingName, buildingName, System.StringComparison.OrdinalIgnoreCase);
    }
}
