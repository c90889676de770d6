/*
 * Builds and maintains the hex game board: it paints tiles onto a Unity Tilemap and mirrors them
 * in `graph`, a dictionary of TileNode objects keyed by cell, which it rebuilds whenever the
 * painted cells change. The tilemap is the source of truth for which cells exist. UpdateGraph
 * re-reads it, parses each tile's name back into a TileType, and carries over building and state
 * from the previous nodes, so every method that paints or erases tiles ends by calling it.
 * Placement, swap and highlight methods read the graph, while exploration, curses and tile
 * destruction write both structures and then ask TurnManager to refresh consumption. A static
 * Instance is set in Awake and IsReady turns true only after Start has painted the first map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// A negative execution order makes this Awake run before scripts on the default order, so Instance
/// is normally set before their Awake or Start methods look it up.
/// </summary>
[DefaultExecutionOrder(-300)]
public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Incremented once per tile painted by exploration and zeroed by ResetRevealedTilesThisYear.
    /// DestroyTile can also lower it by one when asked to.
    /// </summary>
    [SerializeField] private int revealedTilesThisYear;
    /// <summary>
    /// Running total of tiles revealed by exploration. Nothing in this class ever lowers it, and it
    /// drives the every-Nth-tile curse check in ExploreAndGenerateMissingTilesAround.
    /// </summary>
    [SerializeField] private int revealedTilesTotal;
    
    public bool IsReady { get; private set; }
    public int RevealedTilesThisYear { get { return revealedTilesThisYear; } }
    public int TotalRevealedTiles { get { return revealedTilesTotal; } }
    /// <summary>
    /// When set, TryToBuildBuilding refuses every other cell, and HighlightPossibleBuildingLocation
    /// dims every other cell.
    /// </summary>
    public Vector3Int? TutorialLockedCell { get; set; }
    public static MapManager Instance { get; private set; }
    
    public Tilemap tilemap;
    /// <summary>
    /// Replaced wholesale by UpdateGraph, so any code holding a TileNode from before a repaint may
    /// hold a node that is no longer in this dictionary.
    /// </summary>
    public Dictionary<Vector3Int, TileNode> graph = new Dictionary<Vector3Int, TileNode>();
    /// <summary>
    /// Border GameObjects created by PaintHexBorder, one per cell at most. ClearHexBorder destroys
    /// the object and its material and removes the entry.
    /// </summary>
    private Dictionary<Vector3Int, GameObject> _hexBorders = new Dictionary<Vector3Int, GameObject>();

    [SerializeField] public Transform TilemapContainer;

    /// <summary>
    /// A second MapManager destroys its whole GameObject and returns, so the first instance keeps
    /// the static reference.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// IsReady is set only at the end, after the chosen map is painted and the graph built, so
    /// other code can poll it before it reads graph.
    /// </summary>
    void Start()
    {
        // Without a GameManager instance, the random map is painted.
        if (GameManager.Instance != null && GameManager.Instance.BUILD_isTutorial)
        {
            PaintTutorialMap();
        }
        else
        {
            PaintMap();
        }
        
        BaseBuildings();

        IsReady = true;
    }

    /// <summary>
    /// Hand-placed tutorial layout in cell coordinates, rows from y = -2 up to y = 2. The single
    /// call to UpdateGraph at the end builds all nodes and neighbor links at once.
    /// </summary>
    void PaintTutorialMap()
    {
        // BAS
        PaintTile(TileType.Prairie, new Vector3Int(-1, -2, 0));
        PaintTile(TileType.Prairie, new Vector3Int(0, -2, 0));
        PaintTile(TileType.Prairie, new Vector3Int(1, -2, 0));

        // BAS-MOYEN
        PaintTile(TileType.Mountain, new Vector3Int(-2, -1, 0));
        PaintTile(TileType.Prairie, new Vector3Int(-1, -1, 0));
        PaintTile(TileType.Prairie, new Vector3Int(0, -1, 0));
        PaintTile(TileType.Prairie, new Vector3Int(1, -1, 0));

        // MIDDLE
        PaintTile(TileType.Mountain, new Vector3Int(-2, 0, 0));
        PaintTile(TileType.Prairie, new Vector3Int(-1, 0, 0));
        PaintTile(TileType.Prairie, new Vector3Int(0, 0, 0));
        PaintTile(TileType.Water, new Vector3Int(1, 0, 0));
        PaintTile(TileType.Mountain, new Vector3Int(2, 0, 0));

        // HAUT-MOYEN
        PaintTile(TileType.Mountain, new Vector3Int(-2, 1, 0));
        PaintTile(TileType.Prairie, new Vector3Int(-1, 1, 0));
        PaintTile(TileType.Prairie, new Vector3Int(0, 1, 0));
        PaintTile(TileType.Prairie, new Vector3Int(1, 1, 0));

        // HAUT
        PaintTile(TileType.Prairie, new Vector3Int(-1, 2, 0));
        PaintTile(TileType.Prairie, new Vector3Int(0, 2, 0));
        PaintTile(TileType.Prairie, new Vector3Int(1, 2, 0));

        UpdateGraph();
    }
    
    public void BaseBuildings()
    {
    }
    
    /// <summary>
    /// Every pyramid position gets a tile: up to four shuffled non-Prairie types, one each, go to
    /// the first shuffled positions, and the rest become Prairie.
    /// </summary>
    public void PaintMap()
    {
        // The list is shuffled in place below, so this relies on GetPyramidPositions handing back
        // a list this method may reorder.
        var pyramidAvailablePositions = HexGridUtility.GetPyramidPositions();

        // 1) Tous les types de tuiles possibles (sauf All, None et Prairie)
        List<TileType> allTypes = ((TileType[])Enum.GetValues(typeof(TileType)))
            .Where(t => t != TileType.None && t != TileType.All && t != TileType.Prairie)
            .ToList();

        // 2) On mélange les types
        GameRng.Shuffle(allTypes);

        // 3) On sélectionne 4 types (ou moins si pas assez disponibles) pour extension free
        List<TileType> selectedTypes = allTypes.Take(4).ToList();

        // 4) On mélange les positions dispo
        GameRng.Shuffle(pyramidAvailablePositions);

        // 5) On attribue : d’abord les types sélectionnés, puis toutes les autres Prairie
        int maxTypeCount = selectedTypes.Count;
        // For example, with 4 selected types and 10 positions, typesToPlace is 4: four special
        // tiles go to random spots and six Prairie tiles fill the rest. With only 3 positions,
        // only the first 3 selected types are placed.
        int totalPositions = pyramidAvailablePositions.Count;
        int typesToPlace = Mathf.Min(maxTypeCount, totalPositions);

        // Place les tuiles de type sélectionné
        for (int i = 0; i < typesToPlace; i++)
        {
            TileType type = selectedTypes[i];
            Vector3Int pos = pyramidAvailablePositions[i];
            PaintTile(type, pos);
        }

        // Le reste prend du Prairie
        for (int i = typesToPlace; i < totalPositions; i++)
        {
            PaintTile(TileType.Prairie, pyramidAvailablePositions[i]);
        }

        // Painting only touched the tilemap, so the graph has to be rebuilt here before placement
        // checks can see these cells.
        UpdateGraph();
    }
    
    /// <summary>
    /// True when HasNeighboors is false for every node, which is the case for a board of isolated
    /// tiles. On an empty graph All returns true, so placement is then unrestricted by adjacency.
    /// </summary>
    public bool FreePlacement()
    {
        return graph.All(c=>!c.Value.HasNeighboors());
    }
    
    /// <summary>
    /// Reveals every cell within `rings` steps of center that has no tile yet. The artifact context
    /// can add a curse on every Nth revealed tile and extra reveals just outside the area. The
    /// graph is rebuilt and artifact callbacks fire only if at least one tile was painted.
    /// </summary>
    public void ExploreAndGenerateMissingTilesAround(Vector3Int center, int rings = 1, float prairieChance = 0.7f)
    {
        if (tilemap == null)
        {
            Debug.LogWarning("[MapManager] tilemap NULL.");
            return;
        }

        // The context is built before the yearly block check, so ArtifactManager.Instance must
        // exist even in years when exploration is blocked.
        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();

        if (TurnManager.Instance.explorationBlockedThisYear)
        {
            Debug.Log("[MapManager] Exploration blocked this year.");
            return;
        }

        // The candidate list for non-Prairie tiles is the same filter PaintMap uses. It is rebuilt
        // on every call.
        List<TileType> allowedTypes = ((TileType[])Enum.GetValues(typeof(TileType)))
            .Where(t => t != TileType.None && t != TileType.All && t != TileType.Prairie)
            .ToList();

        // toCheck collects all cells within reach and also acts as the visited set, so each cell
        // is expanded once. With rings <= 0, the loop never runs and only center is checked.
        HashSet<Vector3Int> toCheck = new HashSet<Vector3Int>();
        HashSet<Vector3Int> frontier = new HashSet<Vector3Int>() { center };
        toCheck.Add(center);

        // A breadth-first expansion, one ring per pass. Neighbor offsets depend on row parity, as
        // in AddNeighbors, because odd and even rows of the hex grid are staggered differently.
        for (int ring = 0; ring < rings; ring++)
        {
            HashSet<Vector3Int> nextFrontier = new HashSet<Vector3Int>();

            foreach (Vector3Int p in frontier)
            {
                bool even = HexGridUtility.isLineEven(p.y);
                Vector3Int[] dirs = even ? HexGridUtility.hexDirectionsEven : HexGridUtility.hexDirectionsOdd;

                foreach (Vector3Int d in dirs)
                {
                    Vector3Int neigh = p + d;
                    // HashSet.Add returns false for cells already seen, which keeps a cell reached
                    // from two frontier cells from being queued twice.
                    if (toCheck.Add(neigh))
                        nextFrontier.Add(neigh);
                }
            }

            frontier = nextFrontier;
        }

        // Counts both regular and bonus reveals. It decides the final graph rebuild and is passed
        // to the artifact callbacks.
        int newlyPaintedCount = 0;

        foreach (Vector3Int checkPos in toCheck)
        {
            // Already painted cells, including center itself, are skipped and do not count as
            // reveals.
            if (tilemap.HasTile(checkPos))
                continue;

            TileType typeToPaint;

            if (allowedTypes.Count == 0)
            {
                typeToPaint = TileType.Prairie;
            }
            else
            {
                // Values above 1 are treated as 1 and below 0 as 0. With the default 0.7, a draw
                // below 0.7 gives Prairie, and otherwise a uniformly chosen allowed type.
                float clamped = Mathf.Clamp01(prairieChance);

                if (GameRng.NextDouble() < clamped)
                    typeToPaint = TileType.Prairie;
                else
                    typeToPaint = allowedTypes[GameRng.Next(allowedTypes.Count)];
            }

            PaintTile(typeToPaint, checkPos);
            newlyPaintedCount++;
            revealedTilesThisYear++;
            revealedTilesTotal++;
            
            // With explorationCurseEveryN = 5, the tile that brings the running total from 9 to 10
            // is cursed. The graph is rebuilt first so that freshly painted cell already has a
            // node when the curse is applied. A value of 0 or 1 turns the rule off.
            if (ctx.explorationCurseEveryN > 1 && revealedTilesTotal % ctx.explorationCurseEveryN == 0)
                { UpdateGraph(); EmpowerCommandBase.ApplyCurseToTile(checkPos); }
        }
        
        // Negative bonuses are treated as zero.
        int bonusReveal = Mathf.Max(0, ctx.explorationRevealCountBonus);
        if (bonusReveal > 0)
        {
            // Frontière externe : on refait un ring de plus
            var extendedSet = new HashSet<Vector3Int>();
            var extendedFrontier = new HashSet<Vector3Int> { center };
            extendedSet.Add(center);

            // The same expansion as above with one extra ring, so the set reaches one step past
            // the regular area.
            for (int ring = 0; ring < rings + 1; ring++)
            {
                var nextFrontier = new HashSet<Vector3Int>();

                foreach (Vector3Int p in extendedFrontier)
                {
                    bool even = HexGridUtility.isLineEven(p.y);
                    Vector3Int[] dirs = even ? HexGridUtility.hexDirectionsEven : HexGridUtility.hexDirectionsOdd;

                    foreach (Vector3Int d in dirs)
                    {
                        Vector3Int neigh = p + d;
                        if (extendedSet.Add(neigh))
                            nextFrontier.Add(neigh);
                    }
                }

                extendedFrontier = nextFrontier;
            }

            // Cellules externes non déjà révélées ni prévues
            var outside = extendedSet
                .Where(p => !toCheck.Contains(p) && !tilemap.HasTile(p))
                .ToList();

            // Candidates are only cells in that outer ring that have no tile. If there are fewer
            // candidates than the bonus, all of them are revealed.
            if (outside.Count > 0)
            {
                GameRng.Shuffle(outside);

                // For example, with a bonus of 2 and 5 outer empty cells, 2 random ones are
                // painted. They are counted and checked for curses just like regular reveals.
                int toReveal = Mathf.Min(bonusReveal, outside.Count);
                for (int i = 0; i < toReveal; i++)
                {
                    Vector3Int cell = outside[i];

                    TileType typeToPaint;
                    if (allowedTypes.Count == 0)
                    {
                        typeToPaint = TileType.Prairie;
                    }
                    else
                    {
                        float clamped = Mathf.Clamp01(prairieChance);
                        if (GameRng.NextDouble() < clamped)
                            typeToPaint = TileType.Prairie;
                        else
                            typeToPaint = allowedTypes[GameRng.Next(allowedTypes.Count)];
                    }

                    PaintTile(typeToPaint, cell);
                    newlyPaintedCount++;
                    revealedTilesThisYear++;
                    revealedTilesTotal++;
                    
                    if (ctx.explorationCurseEveryN > 1 && revealedTilesTotal % ctx.explorationCurseEveryN == 0)
                        { UpdateGraph(); EmpowerCommandBase.ApplyCurseToTile(cell); }
                }
            }
        }

        // The rebuild happens once here, not per tile, apart from the extra rebuilds done for
        // curses.
        if (newlyPaintedCount > 0)
        {
            UpdateGraph();
            ArtifactRuntimeManager.Instance.ApplyRevealTaxReduction(newlyPaintedCount);
            ArtifactRuntimeManager.Instance.OnTilesRevealed(newlyPaintedCount);
        }
    }
    
    /// <summary>
    /// Returns false without side effects when the tutorial lock, null data, a missing node or an
    /// occupied cell rejects the request. Otherwise it spawns the building, explores one ring
    /// around it, and may curse neighbors.
    /// </summary>
    public bool TryToBuildBuilding(BuildingData data, Vector3Int cellPos)
    {
        // The tutorial lock is checked before the null checks, so a wrong cell is rejected
        // silently with no warning.
        if (TutorialLockedCell.HasValue)
        {
            if (cellPos != TutorialLockedCell.Value)
            {
                return false;
            }
        }
        
        // Verifs de base
        if (data == null)
        {
            Debug.LogWarning("[MapManager] TryToBuildBuilding: data is null.");
            return false;
        }

        // This is also reached for cells that have a painted tile but were never added to graph,
        // because no UpdateGraph has run since.
        if (graph == null || !graph.TryGetValue(cellPos, out TileNode node) || node == null)
        {
            Debug.LogWarning($"[MapManager] TryToBuildBuilding: cell {cellPos} not found in graph.");
            return false;
        }

        if (node.buildingGameObject != null)
        {
            Debug.LogWarning($"[MapManager] TryToBuildBuilding: cell {cellPos} already occupied by {node.buildingGameObject.name}.");
            return false;
        }

        // ignorePlacementRules lets an invalid spot be built anyway; the cost is handled after the
        // build, below.
        ArtifactContext ctx = ArtifactManager.Instance?.BuildContext();
        bool ignore = ctx != null && ctx.ignorePlacementRules;

        // Validity is computed even when rules are ignored, because the result decides whether
        // neighbors get cursed afterwards.
        bool validPlacement = CanPlaceHere(data, node);
        if (!validPlacement && !ignore)
            return false;

        // Consumption is refreshed and the building registered only after Spawn, so both see the
        // new building.
        BuildingBase building = BuildingBase.Spawn(cellPos, data, node);
        
        TurnManager.Instance.RefreshAllTilesConsumption();

        TurnManager.Instance.RegisterBuiltThisYear(building);
        
        // Each successful build reveals the ring around it with the default 70% Prairie chance.
        // This can change graph, so the node captured above may be replaced by a new one.
        ExploreAndGenerateMissingTilesAround(cellPos, 1, 0.7f);

        // ctx is non-null here, since ignore can only be true when ctx exists.
        if (!validPlacement && ignore)
            CurseAdjacentTiles(cellPos, ctx.cursedTilesOnInvalidPlacement);
        
        return true;
    }
    
    /// <summary>
    /// Removes only the building. The tile and its state stay. Consumption is refreshed even if the
    /// cell held no building.
    /// </summary>
    public void TryToDestroyBuilding(Vector3Int cellPosition)
    {
        // Cells not in the graph are ignored.
        if (!graph.TryGetValue(cellPosition, out TileNode node))
            return;

        // Supprime le building de la case (s'il y en a un)
        BuildingBase b = node.buildingGameObject
            ? node.buildingGameObject.GetComponent<BuildingBase>()
            : null;

        if (b != null)
        {
            b.Delete();
        }
        
        // Deletion may change what neighboring tiles produce or consume, hence the global refresh.
        TurnManager.Instance.RefreshAllTilesConsumption();
    }
    
    #region Tilemap Grid Helper

    /// <summary>
    /// Rebuilds graph from every painted cell within the tilemap bounds, creating fresh nodes.
    /// Position-keyed state and building links are copied from the old nodes, neighbors are
    /// rebuilt, and each BuildingBase is re-pointed at its new node.
    /// </summary>
    public void UpdateGraph()
    {
        // On garde l'ancien pour récupérer les buildings
        var oldGraph = graph;

        // Presized from the old graph's count, or 128 when there was none.
        var newGraph = new Dictionary<Vector3Int, TileNode>(oldGraph?.Count ?? 128);

        // cellBounds can include empty cells, for example after tiles were erased, so HasTile
        // filters them out. Cells whose tile was removed simply drop out of the new graph together
        // with their state and building link.
        foreach (Vector3Int cellPos in tilemap.cellBounds.allPositionsWithin)
        {
            if (!tilemap.HasTile(cellPos))
                continue;

            TileBase base_2d_tile = tilemap.GetTile(cellPos);

            // The tile name comes from PaintTile, which names each tile after its TileType. A tile
            // painted another way with an unparseable name keeps the node's default type, and a
            // warning is logged.
            var node = new TileNode(tilemap.CellToWorld(cellPos), cellPos);

            // Tu as déjà le TileType en runtime : tu peux le garder tel quel
            // Ici je garde ta logique de parsing si tu veux recharger depuis le tilemap.
            if (Enum.TryParse(base_2d_tile.name, out TileType parsed))
            {
                node.tileType = parsed;
            }
            else
            {
                Debug.LogWarning($"Le type de tuile n'a pas été trouvé dans l'énumération: {base_2d_tile.name}");
            }

            // 2) Récupérer le building existant s'il y en a un
            if (oldGraph != null && oldGraph.TryGetValue(cellPos, out var oldNode))
            {
                // Cell state, such as Cursed or Empowered, survives rebuilds because it is copied
                // by position. The same happens for the building reference.
                node.state = oldNode.state;
                node.buildingGameObject = oldNode.buildingGameObject;
            }

            newGraph[cellPos] = node;
        }

        // The new dictionary is swapped in before AddNeighbors, because AddNeighbors reads graph.
        graph = newGraph;

        // 3) Recalcul des voisins
        AddNeighbors();

        // 4) S’assurer que les BuildingBase pointent bien vers le nouveau node
        foreach (var kvp in graph)
        {
            var node = kvp.Value;
            var go   = node.buildingGameObject;
            if (!go) continue;

            var bb = go.GetComponent<BuildingBase>();
            if (!bb) continue;

            // Clears the building reference on the stale node only when it still points at this
            // same object, so an old node now linked to another building is left alone.
            if (bb.tileNode != null && bb.tileNode != node
                && bb.tileNode.buildingGameObject == go)
            {
                bb.tileNode.buildingGameObject = null;
            }

            bb.tileNode = node;
            node.buildingGameObject = go;
        }
    }
    
    private void ClearGraph()
    {
        graph = new Dictionary<Vector3Int, TileNode>();
    }

    /// <summary>
    /// Links each node to the nodes at its parity-dependent hex offsets that exist in graph.
    /// Offsets leading off the board add nothing. It only appends, so reused nodes need their lists
    /// cleared first, as RecomputeNeighbors does.
    /// </summary>
    private void AddNeighbors()
    {
        foreach (var kvp in graph)
        {
            var pos  = kvp.Key;
            var node = kvp.Value;

            // Choose neighbor offsets based on row parity
            if (HexGridUtility.isLineEven(pos.y))
            {
                // Even row neighbor offsets
                foreach (var neighborOffset in HexGridUtility.hexDirectionsEven)
                {
                    var neighborPos = pos + neighborOffset;
                    if (graph.ContainsKey(neighborPos))
                    {
                        var neighborNode = graph[neighborPos];
                        node.neighbors.Add(neighborNode);
                    }
                }
            }
            else
            {
                // Odd row neighbor offsets
                foreach (var neighborOffset in HexGridUtility.hexDirectionsOdd)
                {
                    var neighborPos = pos + neighborOffset;
                    if (graph.ContainsKey(neighborPos))
                    {
                        var neighborNode = graph[neighborPos];
                        node.neighbors.Add(neighborNode);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Used after SwapTiles, where the nodes themselves are kept, so the old neighbor lists must be
    /// emptied before they are rebuilt.
    /// </summary>
    private void RecomputeNeighbors()
    {
        foreach (var node in graph.Values)
            node.neighbors.Clear();

        AddNeighbors();
    }

    #endregion
    
    #region Buildings
    
    /// <summary>
    /// A cell passes when it is free and the node accepts the building itself, and its neighbors
    /// allow it. Also, either the board is in free-placement mode or the cell has at least one
    /// neighbor.
    /// </summary>
    public bool CanPlaceHere(BuildingData data, TileNode node)
    {
        if (node == null) return false;
        if (node.buildingGameObject != null) return false;

        bool canHere   = node.CanBeBuild(data);
        bool canNeigh  = node.CanBeBuildNeihbors(data);
        bool hasNeigh  = node.HasNeighboors();
        bool freePl    = FreePlacement();

        // Example: canHere and canNeigh true, hasNeigh false on a board where some tile has
        // neighbors gives false. The same cell on a board of isolated tiles gives true.
        bool pass = (canHere && canNeigh) && (freePl || hasNeigh);

        return pass;
    }
    
    /// <summary>
    /// Evaluates the build rules as if targetNode had resultingTileType, through WithTempType. It
    /// skips the occupancy and adjacency checks of CanPlaceHere, since the target is about to be
    /// vacated by the swap.
    /// </summary>
    public bool CanPlaceForSwap(BuildingData data, TileNode targetNode, TileType resultingTileType)
    {
        if (targetNode == null)
            return false;

        // Only the lambda's result is used here.
        return targetNode.WithTempType(resultingTileType, n =>
        {
            bool canHere  = n.CanBeBuild(data);
            bool canNeigh = n.CanBeBuildNeihbors(data);
            return canHere && canNeigh;
        });
    }

    /// <summary>
    /// Each building must be able to stand on the other cell once that cell takes the type of the
    /// tile it came from, matching what SwapTiles does. Two empty cells can always be swapped, but
    /// a cell cannot be swapped with itself.
    /// </summary>
    public bool CanSwapBetween(Vector3Int posA, Vector3Int posB)
    {
        if (posA == posB) return false;

        TileNode aNode, bNode;
        if (!graph.TryGetValue(posA, out aNode) || !graph.TryGetValue(posB, out bNode))
            return false;

        BuildingBase aBuilding = aNode.buildingGameObject ? aNode.buildingGameObject.GetComponent<BuildingBase>() : null;
        BuildingBase bBuilding = bNode.buildingGameObject ? bNode.buildingGameObject.GetComponent<BuildingBase>() : null;

        // A's building moves to B's node, which after the swap carries A's old tile type, so B's
        // node is tested with aNode.tileType.
        bool okA = aBuilding == null || CanPlaceForSwap(aBuilding.buildingData, bNode, aNode.tileType);
        bool okB = bBuilding == null || CanPlaceForSwap(bBuilding.buildingData, aNode, bNode.tileType);

        // The failure reason is logged from WhySwapBlocked, which recomputes both checks.
        if (!(okA && okB))
        {
            Debug.Log("[CanSwapBetween] BLOCKED: " + WhySwapBlocked(posA, posB));
        }
        
        return okA && okB;
    }
    
    #endregion
    
    /// <summary>
    /// Produces a log string with the same four flags and formula as CanPlaceHere, leaving out the
    /// null and occupied checks.
    /// </summary>
    private string ExplainPlacement(BuildingData data, TileNode node)
    {
        if (data == null || node == null) return "data/node NULL";
        bool canHere  = node.CanBeBuild(data);
        bool canNeigh = node.CanBeBuildNeihbors(data);
        bool hasNeigh = node.HasNeighboors();
        bool freePl   = FreePlacement();
        bool pass     = (canHere && canNeigh) && (freePl || hasNeigh);
        return $"canHere={canHere}, canNeigh={canNeigh}, hasNeigh={hasNeigh}, freePl={freePl} => pass={pass}";
    }
    
    /// <summary>
    /// The string is filled inside the WithTempType callback, so it reflects the temporary type.
    /// The lambda still returns a pass value because WithTempType expects one.
    /// </summary>
    private string ExplainPlacementWithTempType(BuildingData data, TileNode targetNode, TileType resultingTileType)
    {
        if (data == null || targetNode == null) return "data/node NULL";

        string details = "";

        // Unlike CanPlaceForSwap, pass here also includes the adjacency term, so this text can
        // differ from the check it explains.
        targetNode.WithTempType(resultingTileType, n =>
        {
            bool canHere  = n.CanBeBuild(data);
            bool canNeigh = n.CanBeBuildNeihbors(data);
            bool hasNeigh = n.HasNeighboors();
            bool freePl   = FreePlacement();
            bool pass     = (canHere && canNeigh) && (freePl || hasNeigh);

            details = $"(temp type={resultingTileType}) canHere={canHere}, canNeigh={canNeigh}, hasNeigh={hasNeigh}, freePl={freePl} => pass={pass}";
            return pass;
        });

        return details;
    }
    
    /// <summary>
    /// Repeats the checks of CanSwapBetween in order and names the first direction that fails, A to
    /// B before B to A.
    /// </summary>
    private string WhySwapBlocked(Vector3Int posA, Vector3Int posB)
    {
        if (posA == posB) return "same pos";
        TileNode aNode, bNode;
        if (!graph.TryGetValue(posA, out aNode) || !graph.TryGetValue(posB, out bNode))
            return "missing nodes";

        BuildingBase aB = aNode.buildingGameObject ? aNode.buildingGameObject.GetComponent<BuildingBase>() : null;
        BuildingBase bB = bNode.buildingGameObject ? bNode.buildingGameObject.GetComponent<BuildingBase>() : null;

        if (aB != null)
        {
            if (!CanPlaceForSwap(aB.buildingData, bNode, aNode.tileType))
                return $"A→B FAIL for '{aB.buildingData?.buildingName}' on {posB} {ExplainPlacementWithTempType(aB.buildingData, bNode, aNode.tileType)}";
        }

        if (bB != null)
        {
            if (!CanPlaceForSwap(bB.buildingData, aNode, bNode.tileType))
                return $"B→A FAIL for '{bB.buildingData?.buildingName}' on {posA} {ExplainPlacementWithTempType(bB.buildingData, aNode, bNode.tileType)}";
        }

        // Reached only when both directions pass.
        return "unknown (both checks passed?!)";
    }
    
    /// <summary>
    /// Exchanges two cells completely: the building objects, their back-references and world
    /// positions, the logical tile types, and the tilemap visuals. Node state stays with the
    /// position. The graph is not rebuilt, since the set of cells is unchanged.
    /// </summary>
    public void SwapTiles(Vector3Int posA, Vector3Int posB)
    {
        if (posA == posB) return;

        TileNode aNode, bNode;
        if (!graph.TryGetValue(posA, out aNode) || !graph.TryGetValue(posB, out bNode))
            return;

        // 1) sauvegarder anciens buildings
        GameObject aObj = aNode.buildingGameObject;
        GameObject bObj = bNode.buildingGameObject;

        // 2) échanger buildingGameObject
        aNode.buildingGameObject = bObj;
        // Both objects are read before either node is written, so neither reference is lost.
        bNode.buildingGameObject = aObj;

        // 3) réassigner tileNode + repositionner
        BuildingBase aB = aObj ? aObj.GetComponent<BuildingBase>() : null;
        BuildingBase bB = bObj ? bObj.GetComponent<BuildingBase>() : null;

        // Buildings are centered on their new cells. Without this they would keep their old world
        // positions.
        if (aB)
        {
            aB.tileNode = bNode;
            aB.transform.position = tilemap.GetCellCenterWorld(posB);
        }

        if (bB)
        {
            bB.tileNode = aNode;
            bB.transform.position = tilemap.GetCellCenterWorld(posA);
        }

        // 4) échanger les types logiques
        var tempType = aNode.tileType;
        // The node types are updated along with the tilemap tiles, so a later UpdateGraph, which
        // reparses tile names, gives the same result.
        aNode.tileType = bNode.tileType;
        bNode.tileType = tempType;

        // 5) échanger visuels du tilemap
        var aTile = tilemap.GetTile(posA);
        var bTile = tilemap.GetTile(posB);
        // Both tiles are read before either SetTile call, so the second write does not read the
        // first one back.
        tilemap.SetTile(posA, bTile);
        tilemap.SetTile(posB, aTile);

        // 6) recalcul des voisins avec les nouveaux termes
        RecomputeNeighbors();
        
        // Connections are refreshed only after neighbors are recomputed, so they see the post-swap
        // layout.
        aB?.RefreshBoundConnectionsAround(bNode);
        bB?.RefreshBoundConnectionsAround(aNode);
        
        // Each building gets its old node first and its new node second.
        aB?.OnSwapped(aNode, bNode);
        bB?.OnSwapped(bNode, aNode);

        // 7) refresh conso & stats
        TurnManager.Instance.RefreshAllTilesConsumption();
    }
    
    /// <summary>
    /// Leaves valid cells fully opaque and sets the others to 45% alpha. Valid cursed cells are
    /// tinted a quarter of the way toward red, so white becomes about (1, 0.84, 0.84).
    /// </summary>
    public void HighlightPossibleBuildingLocation(BuildingData buildingToBuild)
    {
        if (tilemap == null || graph == null)
        {
            Debug.LogWarning("[TilePainter] Not initialized.");
            return;
        }

        foreach (var kvp in graph)
        {
            TileNode node = kvp.Value;
            Vector3Int pos = kvp.Key;

            // Unity tiles lock their color by default. Clearing the flags lets SetColor take
            // effect.
            tilemap.SetTileFlags(pos, TileFlags.None);

            bool valid = CanPlaceHere(buildingToBuild, node);
            
            // Applied after CanPlaceHere, so in the tutorial only the locked cell can appear
            // valid.
            if(TutorialLockedCell.HasValue)
            {
                if (pos != TutorialLockedCell.Value)
                {
                    valid = false;
                }
            }
            
            Color col = tilemap.GetColor(pos);
            // Only alpha changes here, so the existing tint is kept.
            col.a = valid ? 1f : 0.45f;

            if (valid && node.state == TileState.Cursed)
            {
                Color red = Color.Lerp(col, new Color(1f, 0.35f, 0.35f, col.a), 0.25f);
                red.a = col.a;
                col = red;
            }

            tilemap.SetColor(pos, col);
        }
    }
    
    /// <summary>
    /// Fades every cell except target to 45% alpha, without regard to placement rules.
    /// </summary>
    public void HighlightSingleCell(Vector3Int target)
    {
        if (tilemap == null || graph == null)
            return;

        foreach (var kvp in graph)
        {
            Vector3Int pos = kvp.Key;

            tilemap.SetTileFlags(pos, TileFlags.None);

            // Case cible : visible
            Color col = tilemap.GetColor(pos);
            col.a = (pos == target) ? 1f : 0.45f;

            tilemap.SetColor(pos, col);
        }
    }
    
    /// <summary>
    /// Stops at the first cell that passes CanPlaceHere. It ignores TutorialLockedCell, unlike the
    /// highlight.
    /// </summary>
    public bool HasAnyValidPlacement(BuildingData buildingToBuild)
    {
        if (buildingToBuild == null) return false;
        if (tilemap == null || graph == null) return false;

        foreach (var kvp in graph)
        {
            TileNode node = kvp.Value;

            if (CanPlaceHere(buildingToBuild, node)) 
                return true; // dès qu'on en trouve UN, c'est bon
        }

        return false; // aucune case valide → alors
    }
    
    /// <summary>
    /// Marks each cell that could swap with sourcePos. The color is reset to white rather than
    /// kept, and invalid cells get 35% alpha. The source itself counts as invalid in the loop and
    /// is restored to full opacity afterwards.
    /// </summary>
    public void HighlightPossibleSwapTargets(Vector3Int sourcePos)
    {
        if (!graph.TryGetValue(sourcePos, out TileNode sourceNode))
            return;

        foreach (var kvp in graph)
        {
            Vector3Int pos = kvp.Key;

            if (!tilemap.HasTile(pos))
                continue;

            tilemap.SetTileFlags(pos, TileFlags.None);

            // CanSwapBetween logs a reason for every blocked pair, so one highlight pass can
            // produce one log line per blocked cell.
            bool isValid = (pos != sourcePos) && CanSwapBetween(sourcePos, pos);
            Color col = Color.white;
            col.a = isValid ? 1f : 0.35f;

            if (isValid && graph[pos].state == TileState.Cursed)
            {
                // The same quarter-strength red tint as in placement highlighting, applied to
                // plain white.
                Color red = Color.Lerp(Color.white, new Color(1f, 0.35f, 0.35f, 1f), 0.25f);
                red.a = col.a;
                col = red;
            }

            tilemap.SetColor(pos, col);
        }

        // la tuile source reste pleinement opaque
        Color sourceCol = tilemap.GetColor(sourcePos);
        // The source was dimmed to 0.35 in the loop; only its alpha is put back to full.
        sourceCol.a = 1f;
        tilemap.SetColor(sourcePos, sourceCol);
    }
    
    /// <summary>
    /// Restores full opacity on every graph cell. RGB tints are left as they are.
    /// </summary>
    public void ResetHighlightPossibleBuildingLocation()
    {
        foreach (var kvp in graph)
        {
            Vector3Int pos = kvp.Key;

            tilemap.SetTileFlags(pos, TileFlags.None);

            Color col = tilemap.GetColor(pos);
            col.a = 1f;
            tilemap.SetColor(pos, col);        }
    }
    
    #region Painter
    
    /// <summary>
    /// Peint une tuile du type donné sur la case cible, via tilemap.SetTile,
    /// avec un vrai TileBase (class Tile).
    /// </summary>
    /// <param name="type">Le type logique de la tuile (Prairie, Mountain, etc.)</param>
    /// <param name="position">Position en coordonnées de cellule (Vector3Int)</param>
    public void PaintTile(TileType type, Vector3Int position)
    {
        // Returns without painting when the tilemap or the sprite table is missing, or when the
        // type has no sprite. The cell then stays empty and will not appear in the graph.
        if (tilemap == null)
        {
            Debug.LogWarning("[TilePainter] tilemap NULL.");
            return;
        }

        if (TileDatabase.Instance == null || TileDatabase.Instance.tilesSprites == null)
        {
            Debug.LogWarning("[TilePainter] TileDatabase non initialisée.");
            return;
        }

        // A new Tile asset is created on every call, even when the same type is painted again.
        if (TileDatabase.Instance.tilesSprites.TryGetValue(type, out Sprite sprite) && sprite != null)
        {
            // Crée un vrai TileBase (ScriptableObject Tile), pas un Object
            Tile tile = ScriptableObject.CreateInstance<Tile>();
            tile.sprite = sprite;
            // The name is what UpdateGraph parses back into TileType, so it must match the enum
            // name.
            tile.name = type.ToString(); // pratique pour le debug / TileDatabase.GetTileTypeFromTile

            // On pose la tuile directement sur la cellule
            tilemap.SetTile(position, tile);
        }
        else
        {
            Debug.LogWarning($"[TilePainter] Aucun sprite pour le tile type {type}.");
        }
    }

    /// <summary>
    /// Picks one of four sides of the board's bounding box and paints a column or row of `type` one
    /// step beyond it. Cells that already have a tile are retyped instead.
    /// </summary>
    public void PaintFrontierInRandomDirection(TileType type)
    {
        if (graph == null || graph.Count == 0)
            return;

        // 0 = left, 1 = right, 2 = bottom, 3 = top.
        int edgeIndex = GameRng.Next(4);
        var positions = graph.Keys.ToList();
        List<Vector3Int> framePositions = new List<Vector3Int>();

        switch (edgeIndex)
        {
            case 0: // Left edge
                int minX = positions.Min(p => p.x);
                framePositions = positions.Where(p => p.x == minX).ToList();
                // When the outermost column has fewer than 3 cells, for example a single
                // protruding tile, the column one step inside is used instead. That inner column
                // may itself be short or empty.
                if (framePositions.Count < 3)
                {
                    int innerX = minX + 1;
                    framePositions = positions.Where(p => p.x == innerX).ToList();
                }

                foreach (var pos in framePositions)
                {
                    // A plain x offset, not a hex-direction offset, so the new column sits beside
                    // the chosen one regardless of row parity.
                    var newCell = pos + Vector3Int.left;
                    
                    // An occupied target cell is already in graph, so SetTileType can find its
                    // node.
                    if (!tilemap.HasTile(newCell))
                        PaintTile(type, newCell);
                    else SetTileType(newCell, type);
                }
                break;

            case 1: // Right edge
                int maxX = positions.Max(p => p.x);
                framePositions = positions.Where(p => p.x == maxX).ToList();
                if (framePositions.Count < 3)
                {
                    int innerX = maxX - 1;
                    framePositions = positions.Where(p => p.x == innerX).ToList();
                }

                foreach (var pos in framePositions)
                {
                    var newCell = pos + Vector3Int.right;
                    
                    if (!tilemap.HasTile(newCell))
                        PaintTile(type, newCell);
                    else SetTileType(newCell, type);
                }
                break;

            case 2: // Bottom edge
                int minY = positions.Min(p => p.y);
                framePositions = positions.Where(p => p.y == minY).ToList();
                if (framePositions.Count < 3)
                {
                    int innerY = minY + 1;
                    framePositions = positions.Where(p => p.y == innerY).ToList();
                }

                foreach (var pos in framePositions)
                {
                    var newCell = pos + Vector3Int.down;
                    
                    if (!tilemap.HasTile(newCell))
                        PaintTile(type, newCell);
                    else SetTileType(newCell, type);
                }
                break;

            case 3: // Top edge
                int maxY = positions.Max(p => p.y);
                framePositions = positions.Where(p => p.y == maxY).ToList();
                if (framePositions.Count < 3)
                {
                    int innerY = maxY - 1;
                    framePositions = positions.Where(p => p.y == innerY).ToList();
                }

                foreach (var pos in framePositions)
                {
                    var newCell = pos + Vector3Int.up;
                    
                    if (!tilemap.HasTile(newCell))
                        PaintTile(type, newCell);
                    else SetTileType(newCell, type);
                }
                break;
        }

        // New cells only join the graph here, after all painting.
        UpdateGraph();
        TurnManager.Instance.RefreshAllTilesConsumption();
    }
    
    /// <summary>
    /// Erases up to `count` random tiles without a building. The reveal counters and node state are
    /// left alone, as noted below. Nodes vanish at the next UpdateGraph, so state on those cells is
    /// lost then.
    /// </summary>
    public void HideRandomEmptyTiles(int count)
    {
        if (count <= 0 || tilemap == null || graph == null)
            return;

        // Tuiles explorées sans bâtiment
        var candidates = graph
            .Where(kvp =>
                kvp.Value != null &&
                kvp.Value.buildingGameObject == null)
            .Select(kvp => kvp.Key)
            .ToList();

        // Every node without a building is a candidate, whether or not it is cursed or empowered.
        if (candidates.Count == 0)
        {
            Debug.Log("[MapManager] HideRandomEmptyTiles: no empty revealed tiles.");
            return;
        }

        GameRng.Shuffle(candidates);

        // Hides at most as many tiles as there are candidates.
        int toHide = Mathf.Min(count, candidates.Count);

        for (int i = 0; i < toHide; i++)
        {
            Vector3Int cell = candidates[i];

            // On considère que "cachée" = plus de tuile visuelle
            tilemap.SetTile(cell, null);

            // On ne touche PAS à :
            // - revealedTilesThisYear
            // - revealedTilesTotal
            // - TileNode.state
            // donc si plus tard on revoisine → ExploreAndGenerateMissingTilesAround redonnera la tuile.
        }

        // Rebuilding drops the erased cells from graph, so their neighbors lose the links.
        UpdateGraph();
        TurnManager.Instance.RefreshAllTilesConsumption();
    }
    
    /// <summary>
    /// Deletes any building, resets the state to Idle, removes the border and erases the tile, then
    /// rebuilds. Only revealedTilesThisYear can be decremented, and only when requested and above
    /// zero. The total is never reduced.
    /// </summary>
    public void DestroyTile(Vector3Int cell, bool countAsHiddenTile = false)
    {
        if (!graph.TryGetValue(cell, out TileNode node))
            return;

        // Supprimer le bâtiment s'il y en a un
        if (node.buildingGameObject != null)
        {
            var bb = node.buildingGameObject.GetComponent<BuildingBase>();
            bb?.Delete();
        }

        // The reset happens on a node that leaves the graph at the UpdateGraph below.
        node.state = TileState.Idle;
        
        // Retirer le bord si présent
        ClearHexBorder(cell);

        // Supprimer la tuile visuelle
        tilemap.SetTile(cell, null);

        // Optionnel : comptabiliser "découverte effacée"
        if (countAsHiddenTile && revealedTilesThisYear > 0)
            revealedTilesThisYear--;

        // Rebuild and refresh run after the building is deleted, so no stale building link
        // survives on a neighbor's view of the board.
        UpdateGraph();
        TurnManager.Instance.RefreshAllTilesConsumption();
    }
    
    /// <summary>
    /// Returns false when no tile is cursed. Otherwise it destroys one random cursed tile without
    /// touching the yearly counter.
    /// </summary>
    public bool DestroyRandomCursedTile()
    {
        var candidates = graph
            .Where(kvp => kvp.Value != null && kvp.Value.state == TileState.Cursed)
            .Select(kvp => kvp.Key)
            .ToList();

        if (candidates.Count == 0)
            return false;

        // A single random pick, with no shuffle needed.
        var cell = candidates[GameRng.Next(candidates.Count)];
        DestroyTile(cell);
        return true;
    }
    
    /// <summary>
    /// Curses up to `count` random cells that are not already cursed. With empty set, cells holding
    /// a building are skipped too.
    /// </summary>
    public void CurseRandomTiles(int count, bool empty = false)
    {
        // Filtering out cells that are already cursed keeps the count from being spent on no-op
        // curses.
        var candidates = graph
            .Where(kvp =>
            {
                var node = kvp.Value;
                if (node == null) return false;
                if (node.state == TileState.Cursed) return false;
                if (empty && node.buildingGameObject != null) return false;
                return true;
            })
            .Select(kvp => kvp.Key)
            .ToList();

        if (candidates.Count == 0)
        {
            Debug.Log("[MapManager] No valid tiles to curse.");
            return;
        }

        GameRng.Shuffle(candidates);

        // A count of zero or less curses nothing, since the loop below does not run.
        int toCurse = Mathf.Min(count, candidates.Count);

        for (int i = 0; i < toCurse; i++)
        {
            EmpowerCommandBase.ApplyCurseToTile(candidates[i]);
        }
    }
    
    /// <summary>
    /// Changes the node type and repaints the tile, without rebuilding the graph. Cells not in
    /// graph are only logged.
    /// </summary>
    public void SetTileType(Vector3Int cell, TileType newType)
    {
        if (!graph.TryGetValue(cell, out TileNode node))
        {
            Debug.LogWarning($"[MapManager] Cell {cell} not found in graph.");
            return;
        }

        // The node is updated directly, and PaintTile names the new tile after the same type, so a
        // later UpdateGraph agrees with it.
        node.tileType = newType;
        Instance.PaintTile(newType, cell);
    }
    
    /// <summary>
    /// Draws a closed hexagon outline over the cell with a LineRenderer, replacing any border the
    /// cell already had.
    /// </summary>
    public void PaintHexBorder(Vector3Int cell, Color color)
    {
        ClearHexBorder(cell);

        Vector3 center = tilemap.GetCellCenterWorld(cell);
        // Half the cell width is used as the vertex radius.
        float radius = tilemap.cellSize.x / 2f;

        var points = new Vector3[7];
        for (int i = 0; i < 6; i++)
        {
            // Angles run -30, 30, 90, 150, 210 and 270 degrees, which gives a hexagon with a
            // vertex pointing up.
            float angle = Mathf.Deg2Rad * (60f * i - 30f);
            points[i] = new Vector3(
                center.x + radius * Mathf.Cos(angle),
                center.y + radius * Mathf.Sin(angle),
                center.z);
        }
        // Repeating the first vertex closes the outline, which is why the array has 7 points.
        points[6] = points[0];

        var go = new GameObject($"HexBorder_{cell}");
        var lr = go.AddComponent<LineRenderer>();
        lr.positionCount = points.Length;
        lr.SetPositions(points);
        lr.startWidth = 0.05f;
        lr.endWidth = 0.05f;
        // Each border gets its own Material. ClearHexBorder destroys it along with the object.
        lr.material = new Material(Shader.Find("Sprites/Default"));
        lr.startColor = color;
        lr.endColor = color;
        lr.sortingLayerName = "Game";
        lr.sortingOrder = 100;

        // The indexer overwrites any old entry. ClearHexBorder at the top has already destroyed
        // that entry's object.
        _hexBorders[cell] = go;
    }

    /// <summary>
    /// Does nothing for cells without a border.
    /// </summary>
    public void ClearHexBorder(Vector3Int cell)
    {
        if (_hexBorders.TryGetValue(cell, out var go))
        {
            // The material is destroyed explicitly, because destroying the GameObject alone would
            // leave the Material created in PaintHexBorder behind.
            UnityEngine.Object.Destroy(go.GetComponent<LineRenderer>().material);
            UnityEngine.Object.Destroy(go);
            _hexBorders.Remove(cell);
        }
    }
    
    /// <summary>
    /// Picks uniformly among graph cells that survive every requested exclusion. Houses are
    /// detected by a HouseBuilding component on the cell's building.
    /// </summary>
    public Vector3Int GetRandomTilePosition(
        Vector3Int? excludedPosition = null,
        bool excludeHouses = false,
        bool excludeEmpowered = false,
        bool excludeCursed = false)
    {
        var validTiles = graph
            .Where(kvp =>
            {
                var pos = kvp.Key;
                var node = kvp.Value;

                if (excludedPosition.HasValue && pos == excludedPosition.Value)
                    return false;

                if (excludeHouses && node.buildingGameObject != null &&
                    node.buildingGameObject.GetComponent<HouseBuilding>() != null)
                    return false;

                if (excludeEmpowered && node.state == TileState.Empowered)
                    return false;

                if (excludeCursed && node.state == TileState.Cursed)
                    return false;

                return true;
            })
            .Select(kvp => kvp.Key)
            .ToList();

        if (validTiles.Count == 0)
        {
            Debug.LogWarning("No valid tiles found for GetRandomTilePosition.");
            // Vector3Int.zero is returned when nothing qualifies, and a warning is logged.
            return Vector3Int.zero;
        }

        return validTiles[GameRng.Next(validTiles.Count)];
    }

    public TileType GetTileType(Vector3Int position)
    {
        // The dictionary indexer throws KeyNotFoundException for a cell not in graph.
        return graph[position].tileType;
    }

    /// <summary>
    /// Only the yearly counter is cleared; the running total keeps growing.
    /// </summary>
    public void ResetRevealedTilesThisYear()
    {
        revealedTilesThisYear = 0;
    }
    
    /// <summary>
    /// Curses up to `count` random neighbors of center that are not already cursed.
    /// TryToBuildBuilding uses it after an invalid placement that artifact rules allowed.
    /// </summary>
    private void CurseAdjacentTiles(Vector3Int center, int count)
    {
        if (!graph.TryGetValue(center, out var node))
            return;

        // Node positions are rounded to integers to get the cell coordinates that ApplyCurseToTile
        // takes.
        var candidates = node.neighbors
            .Where(n => n != null && n.state != TileState.Cursed)
            .Select(n => Vector3Int.RoundToInt(n.cellPosition))
            .ToList();

        if (candidates.Count == 0)
            return;

        GameRng.Shuffle(candidates);

        // A count of zero or less curses nothing.
        int toCurse = Mathf.Min(count, candidates.Count);

        for (int i = 0; i < toCurse; i++)
            EmpowerCommandBase.ApplyCurseToTile(candidates[i]);
    }
    #endregion Painter
}
