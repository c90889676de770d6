/*
 * Plays DOTween feedback along the supply chain feeding a house. Each building that provides
 * output toward the house, directly or through other producers, gets a scale punch and a colour
 * flash, staggered so the effect travels from sources to the house. NotifyHouseActive traces the
 * chain and compares its flat set with the one stored for that house in _activeChains. It then
 * replays the whole chain, only the branches with newly added buildings, or nothing when the set
 * is unchanged. Chains are found by walking tile neighbours and asking each ResourceBuilding
 * whether it ProvidesOutputTo the building downstream.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ChainActivationAnimator : MonoBehaviour
{
    public static ChainActivationAnimator Instance;

    // ---- Inspector tweaks (timings in seconds) --------------------------
    [Header("Timing")]
    [Tooltip("Délai entre chaque niveau de la chaîne (source → maison)")]
    [SerializeField] private float staggerDelay = 0.4f;

    [Header("Bâtiment intermédiaire")]
    [SerializeField] private float punchScale = 0.15f;
    [SerializeField] private float punchDuration = 1.0f;
    /// <summary>
    /// The flash blends toward this colour, then back to the colour the sprite had when the
    /// animation was scheduled.
    /// </summary>
    [SerializeField] private Color flashColor = new Color(1f, 0.92f, 0.35f, 1f);
    [SerializeField] private float flashInDuration = 0.3f;
    [SerializeField] private float flashOutDuration = 0.8f;

    [Header("Maison (effet final)")]
    [SerializeField] private float housePunchScale = 0.25f;
    [SerializeField] private float housePunchDuration = 1.3f;
    [SerializeField] private Color houseFlashColor = new Color(1f, 0.85f, 0.2f, 1f);
    [SerializeField] private float houseFlashInDuration = 0.2f;
    [SerializeField] private float houseFlashOutDuration = 0.8f;

    [Header("Segment de connexion")]
    [SerializeField] private bool animateConnections = true;
    [SerializeField] private bool animateHouseConnections = true;
    [SerializeField] private float connectionPunchScale = 0.25f;
    [SerializeField] private float connectionPunchDuration = 0.3f;
    // ---------------------------------------------------------------------

    private readonly Dictionary<HouseBuilding, HashSet<BuildingBase>> _activeChains =
        new Dictionary<HouseBuilding, HashSet<BuildingBase>>();

    /// <summary>
    /// Kept only for the context-menu replay.
    /// </summary>
    private HouseBuilding _lastAnimatedHouse;

    private void Awake()
    {
        // A second instance destroys only its own component, leaving the first as Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    public void NotifyHouseActive(HouseBuilding house)
    {
        if (house == null) return;

        // Full trace (for display) + flat set (for change detection)
        List<List<BuildingBase>> levels = TraceChainLevels(house);
        // The flat set includes the house itself, since the trace starts from it.
        HashSet<BuildingBase> newSet = FlattenLevels(levels);

        // Same chain as last time? Nothing to replay.
        if (_activeChains.TryGetValue(house, out HashSet<BuildingBase> previousSet) && previousSet.SetEquals(newSet))
            return;

        // Any difference is stored, including buildings that left the chain.
        _lastAnimatedHouse = house;
        _activeChains[house] = newSet;

        // No stored set, or an empty one, means the chain is treated as new and played in full.
        if (previousSet == null || previousSet.Count == 0)
        {
            PlayChainActivation(house, levels);
            return;
        }

        // Only buildings that joined matter: going from {house, A, B} to {house, A, B, C} leaves
        // {C}, so only C's branch replays. If buildings only left, this is empty and just the
        // house animates, with no connection punches.
        HashSet<BuildingBase> newBuildings = new HashSet<BuildingBase>(newSet);
        newBuildings.ExceptWith(previousSet);

        PlayAffectedBranches(house, newBuildings);
    }
    
    [ContextMenu("▶ Rejouer la dernière animation")]
    private void Debug_ReplayLastAnimation()
    {
        if (_lastAnimatedHouse == null)
        {
            Debug.LogWarning("[ChainActivationAnimator] Aucune animation précédente à rejouer.");
            return;
        }
        // Retraces the chain as it is now rather than reusing the stored set.
        List<List<BuildingBase>> levels = TraceChainLevels(_lastAnimatedHouse);
        PlayChainActivation(_lastAnimatedHouse, levels);
    }

    public void NotifyHouseInactive(HouseBuilding house)
    {
        if (house == null) return;
        // Dropping the entry makes the next NotifyHouseActive play the full chain.
        _activeChains.Remove(house);
    }

    private void PlayChainActivation(HouseBuilding house, List<List<BuildingBase>> levels)
    {
        // Branches play one after another, each ordered farthest-upstream first, so the flash
        // moves toward the house.
        List<List<BuildingBase>> branches = TraceBranches(house);
        HashSet<BuildingBase> animated = new HashSet<BuildingBase>();
        float delay = 0f;

        foreach (List<BuildingBase> branch in branches)
        {
            foreach (BuildingBase building in branch)
            {
                // A building shared by branches animates once.
                if (!animated.Add(building)) continue;

                AnimateBuilding(building, delay, isHouse: false);
                if (animateConnections)
                    AnimateActiveConnections(building, delay);
                delay += staggerDelay;
            }

            // Extra half step between branches: with staggerDelay 0.4 and branches [A, B] and [C],
            // A starts at 0, B at 0.4, C at 1.0 and the house at 1.6.
            delay += staggerDelay * 0.5f;
        }

        AnimateBuilding(house, delay, isHouse: true);
    }
    
    private void PlayAffectedBranches(HouseBuilding house, HashSet<BuildingBase> newBuildings)
    {
        List<List<BuildingBase>> branches = TraceBranches(house);
        HashSet<BuildingBase> animated = new HashSet<BuildingBase>();
        float delay = 0f;

        foreach (List<BuildingBase> branch in branches)
        {
            // A branch replays whole if any of its buildings is new, so the effect still runs from
            // its upstream end; untouched branches are skipped and take no time.
            bool branchAffected = false;
            foreach (BuildingBase building in branch)
            {
                if (newBuildings.Contains(building))
                {
                    branchAffected = true;
                    break;
                }
            }

            if (!branchAffected) continue;

            foreach (BuildingBase building in branch)
            {
                if (!animated.Add(building)) continue;

                AnimateBuilding(building, delay, isHouse: false);
                if (animateConnections)
                    AnimateActiveConnections(building, delay);
                delay += staggerDelay;
            }

            delay += staggerDelay * 0.5f;
        }

        AnimateBuilding(house, delay, isHouse: true);
        // Only segments from sources animated above are punched on the house.
        if (animateHouseConnections)
            AnimateActiveConnections(house, delay, allowedSources: animated);
    }
    
    private List<List<BuildingBase>> TraceBranches(HouseBuilding house)
    {
        List<List<BuildingBase>> branches = new List<List<BuildingBase>>();
        // Shared across branches and seeded with the house, so a producer reached by two routes
        // lands only in the first branch that finds it, and the house is never collected.
        HashSet<BuildingBase> visitedGlobally = new HashSet<BuildingBase> { house };

        foreach (TileNode neighborTile in house.tileNode.neighbors)
        {
            ResourceBuilding rootSource = neighborTile.buildingGameObject?
                .GetComponent<ResourceBuilding>();
            if (rootSource == null) continue;
            // Only neighbours that supply the house directly start a branch.
            if (!rootSource.ProvidesOutputTo(house)) continue;

            List<BuildingBase> branchNodes = CollectBranchNodes(rootSource, visitedGlobally);
            if (branchNodes.Count > 0)
            {
                // Breadth-first order is reversed, so the last-found producers animate first and
                // the root beside the house last.
                branchNodes.Reverse();
                branches.Add(branchNodes);
            }
        }

        return branches;
    }

    private List<BuildingBase> CollectBranchNodes(ResourceBuilding start, HashSet<BuildingBase> visitedGlobally)
    {
        List<BuildingBase> nodes = new List<BuildingBase>();
        Queue<ResourceBuilding> queue = new Queue<ResourceBuilding>();

        // A start already claimed by an earlier branch yields an empty list, which TraceBranches
        // drops.
        if (!visitedGlobally.Add(start)) return nodes;
        queue.Enqueue(start);

        while (queue.Count > 0)
        {
            ResourceBuilding building = queue.Dequeue();
            nodes.Add(building);

            // A building without a tile is listed but not expanded.
            if (building.tileNode == null) continue;

            foreach (TileNode neighborTile in building.tileNode.neighbors)
            {
                ResourceBuilding neighbor = neighborTile.buildingGameObject?
                    .GetComponent<ResourceBuilding>();
                if (neighbor == null) continue;
                // Walks upstream only: a neighbour is queued if it supplies the current building.
                if (!neighbor.ProvidesOutputTo(building)) continue;
                if (!visitedGlobally.Add(neighbor)) continue;

                queue.Enqueue(neighbor);
            }
        }

        return nodes;
    }

    private List<List<BuildingBase>> TraceChainLevels(HouseBuilding house)
    {
        List<List<BuildingBase>> levels = new List<List<BuildingBase>>();
        HashSet<BuildingBase> visited = new HashSet<BuildingBase>();

        // Level 0 is the house; each next level holds unseen producers supplying the previous
        // level.
        List<BuildingBase> currentLevel = new List<BuildingBase> { house };
        visited.Add(house);

        while (currentLevel.Count > 0)
        {
            levels.Add(currentLevel);
            List<BuildingBase> nextLevel = new List<BuildingBase>();

            foreach (BuildingBase building in currentLevel)
            {
                if (building.tileNode == null) continue;

                foreach (TileNode neighborTile in building.tileNode.neighbors)
                {
                    ResourceBuilding source = neighborTile.buildingGameObject?.
                        GetComponent<ResourceBuilding>();
                    if (source == null) continue;

                    if (source.ProvidesOutputTo(building) && !visited.Contains(source))
                    {
                        visited.Add(source);
                        nextLevel.Add(source);
                    }
                }
            }

            currentLevel = nextLevel;
        }

        // Reversed so the farthest sources come first and the house is the last level.
        levels.Reverse();
        return levels;
    }

    /// <summary>
    /// Flattens the per-level list into a single HashSet for change detection —
    /// we don't care about levels here, only which buildings are active.
    /// </summary>
    private static HashSet<BuildingBase> FlattenLevels(List<List<BuildingBase>> levels)
    {
        HashSet<BuildingBase> set = new HashSet<BuildingBase>();
        foreach (List<BuildingBase> level in levels)
        foreach (BuildingBase building in level)
            set.Add(building);
        return set;
    }

    private void AnimateBuilding(BuildingBase building, float delay, bool isHouse)
    {
        SpriteRenderer sr = building.spriteRenderer;
        if (sr == null) return;

        Transform visual = sr.transform;
        // Completing earlier tweens first ends any running flash at its resting colour, so
        // baseColor is not a mid-flash tint.
        sr.DOKill(true);
        Color baseColor = sr.color;

        // Local copies so the closure captures per-instance values
        float punch = isHouse ? housePunchScale : punchScale;
        float punchDur = isHouse ? housePunchDuration : punchDuration;
        Color flash = isHouse ? houseFlashColor : flashColor;
        float flashIn = isHouse ? houseFlashInDuration : flashInDuration;
        float flashOut = isHouse ? houseFlashOutDuration : flashOutDuration;

        DOVirtual.DelayedCall(delay, () =>
        {
            // When the delay fires, an earlier punch is completed so scale is at rest, and colour
            // tweens are stopped in place before the new sequence starts.
            visual.DOKill(true);
            sr.DOKill();

            visual.DOPunchScale(Vector3.one * punch, punchDur, vibrato: 5, elasticity: 0.5f);

            // Targeting the sprite renderer lets the DOKill calls on sr stop this sequence.
            Sequence seq = DOTween.Sequence().SetTarget(sr);
            seq.Append(sr.DOColor(flash, flashIn).SetEase(Ease.OutSine));
            seq.Append(sr.DOColor(baseColor, flashOut).SetEase(Ease.InSine));
        });
    }

    private void AnimateActiveConnections(BuildingBase building, float delay, HashSet<BuildingBase> allowedSources = null)
    {
        if (building.tileNode == null) return;

        foreach (TileNode neighborTile in building.tileNode.neighbors)
        {
            ResourceBuilding source = neighborTile.buildingGameObject?
                .GetComponent<ResourceBuilding>();
            if (source == null) continue;
            if (!source.ProvidesOutputTo(building)) continue;
            // With a filter, only segments from the listed sources are punched.
            if (allowedSources != null && !allowedSources.Contains(source)) continue;

            GameObject connectionGO = building.GetInboundConnectionGO(source);
            // Missing or hidden segments are skipped, so only connections currently shown pulse.
            if (connectionGO == null || !connectionGO.activeSelf) continue;

            DOVirtual.DelayedCall(delay, () =>
            {
                Transform t = connectionGO.transform;
                t.DOKill(true);
                t.DOPunchScale(Vector3.one * connectionPunchScale, connectionPunchDuration, vibrato: 4, elasticity: 0.4f);
            });
        }
    }}
