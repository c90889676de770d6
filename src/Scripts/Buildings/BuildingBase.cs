/*
 * Base behaviour for a building that sits on one hex tile of an offset-row grid. It keeps the
 * tile's back-reference to its GameObject in step with its own tileNode. Placing, removing, moving
 * and deleting all end with RefreshBoundConnectionsAround on the affected tile, which asks every
 * ResourceBuilding on that tile or next to it to rebind to local consumers. The six inbound
 * connection segments are looked up through row-parity tables keyed by the offset from this
 * consumer to a producing neighbour. Spawn instantiates, initialises and places the building, then
 * runs the OnPostSpawn hook, in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BuildingBase : MonoBehaviour
{
    /// <summary>
    /// -1 means not yet placed; HasBeenPlaced treats any value from 0 up as placed.
    /// </summary>
    [SerializeField] private int placedOnTurn = -1;
    public SpriteRenderer spriteRenderer;
    public BuildingData buildingData;
    public TileNode tileNode;
    
    public int PlacedOnTurn => placedOnTurn;
    public bool HasBeenPlaced => placedOnTurn >= 0;

    /// <summary>
    /// Stores the turn after currentTurn, and only the first time. Placing during turn 3 gives
    /// PlacedOnTurn 4, and later moves keep that value because HasBeenPlaced is already true.
    /// </summary>
    public virtual void RegisterPlacementTurn(int currentTurn)
    {
        if (HasBeenPlaced)
            return;

        placedOnTurn = currentTurn + 1; 
    }
    /// <summary>
    /// Each segment is shown when the neighbour in that direction supplies this building. All six
    /// must be assigned, since ResetInboundConnexion and the lookup tables call SetActive on them
    /// without null checks.
    /// </summary>
    [Header("Inbound connection segments (relative to THIS building)")]
    public GameObject leftProductionConnection;
    public GameObject rightProductionConnection;
    public GameObject topLeftProductionConnection;
    public GameObject topRightProductionConnection;
    public GameObject bottomRightProductionConnection;
    public GameObject bottomLeftProductionConnection;

    public virtual void PlaceOnTile(TileNode tile)
    {
        // Clear the old tile's reference only if it still points at this object, so a tile already
        // taken by another building is left alone.
        if (tileNode != null && tileNode.buildingGameObject == gameObject)
            tileNode.buildingGameObject = null;

        tileNode = tile;

        // A null tile only detaches the building; no turn is registered and nothing is refreshed.
        if (tileNode != null)
        {
            tileNode.buildingGameObject = gameObject;
            RegisterPlacementTurn(TurnManager.Instance.currentNumberTurn);
            RefreshBoundConnectionsAround(tileNode);
        }
    }
    
    public virtual void RemoveFromTile()
    {
        // The tile is saved because tileNode is cleared before the refresh, so the rebinding
        // around it sees the tile without this building.
        TileNode savedTile = tileNode;

        ResetInboundConnexion();
        if (tileNode != null && tileNode.buildingGameObject == gameObject)
            tileNode.buildingGameObject = null;
        tileNode = null;

        if (savedTile != null)
            RefreshBoundConnectionsAround(savedTile);  // neighbours update
    }
    
    public void MoveToTile(TileNode newTile)
    {
        // Moving onto the current tile does nothing. Otherwise the old neighbourhood is refreshed
        // after detaching, and the new one after attaching.
        if (tileNode == newTile)
            return;

        RemoveFromTile();
        PlaceOnTile(newTile);
    }
    
    public static BuildingBase Spawn(Vector3Int cellPosition, BuildingData buildingData, TileNode tileNode)
    {
        // world-space position of the tile, so the prefab is centered on it
        Vector3 worldPos = MapManager.Instance.tilemap.GetCellCenterWorld(cellPosition);

        GameObject buildingGo = Instantiate(
            buildingData.buildingPrefab,
            worldPos,
            Quaternion.identity
        );

        // Parented after instantiation, keeping the world position computed above.
        buildingGo.transform.SetParent(MapManager.Instance.TilemapContainer);

        // The prefab must carry a BuildingBase component. InitializeData runs before PlaceOnTile
        // so data and sprite exist before neighbours rebind, and OnPostSpawn runs once the tile
        // link and placement turn are set.
        BuildingBase buildingInstance = buildingGo.GetComponent<BuildingBase>();
        buildingInstance.InitializeData(buildingData, tileNode);
        buildingInstance.PlaceOnTile(tileNode);
        buildingInstance.OnPostSpawn();

        Debug.Log("Building spawned: " + buildingData.buildingName);
        return buildingInstance;
    }
    
    public virtual void InitializeData(BuildingData buildingData, TileNode tileNode)
    {
        this.buildingData = buildingData;
        spriteRenderer.sprite = buildingData.buildingIcon;
        // Only stores the tile; the tile's back-reference is set afterwards by PlaceOnTile.
        this.tileNode = tileNode;
    }

    public virtual void Delete()
    {
        // Same detach-and-refresh steps as RemoveFromTile, then the GameObject is destroyed.
        TileNode savedTile = tileNode;

        ResetInboundConnexion();   // hide this building's own segments
        if (tileNode != null && tileNode.buildingGameObject == gameObject)
            tileNode.buildingGameObject = null;
        tileNode = null;

        if (savedTile != null)
            RefreshBoundConnectionsAround(savedTile);  // neighbours update

        Destroy(gameObject);
    }

    // Direction lookup: offset (source - target) -> callback that activates the inbound
    // segment on the CONSUMER, facing the direction the production comes from.
    // All offsets have a z of 0, so Vector3Int works naturally as a key.
    private static readonly Dictionary<Vector3Int, Action<BuildingBase>> mapEvenRow = new()
    {
        { new Vector3Int(1,  0,  0), b => b.rightProductionConnection.SetActive(true) },
        { new Vector3Int(0,  1,  0), b => b.topRightProductionConnection.SetActive(true) },
        { new Vector3Int(-1, 1,  0), b => b.topLeftProductionConnection.SetActive(true)  },
        { new Vector3Int(-1, 0,  0), b => b.leftProductionConnection.SetActive(true) },
        { new Vector3Int(-1,-1,  0), b => b.bottomLeftProductionConnection.SetActive(true) },
        { new Vector3Int(0, -1,  0), b => b.bottomRightProductionConnection.SetActive(true) },
    };
    
    /// <summary>
    /// Odd rows are shifted, so their upper and lower neighbours lie at x and x+1, while even rows
    /// use x-1 and x. For a consumer at (4,3), row 3 is odd, so a producer at (5,4) gives offset
    /// (1,1) and lights the top-right segment; from (4,2) that offset matches nothing.
    /// </summary>
    private static readonly Dictionary<Vector3Int, Action<BuildingBase>> mapOddRow = new()
    {
        { new Vector3Int(1,  0,  0), b => b.rightProductionConnection.SetActive(true) },
        { new Vector3Int(1,  1,  0), b => b.topRightProductionConnection.SetActive(true) },
        { new Vector3Int(0,  1,  0), b => b.topLeftProductionConnection.SetActive(true)  },
        { new Vector3Int(-1, 0,  0), b => b.leftProductionConnection.SetActive(true) },
        { new Vector3Int(0,-1,  0), b => b.bottomLeftProductionConnection.SetActive(true) },
        { new Vector3Int(1, -1,  0), b => b.bottomRightProductionConnection.SetActive(true) },
    };
    
    // GameObject accessor for tween targeting
    private static readonly Dictionary<Vector3Int, Func<BuildingBase, GameObject>> goMapEvenRow = new()
    {
        { new Vector3Int(1,  0,  0), b => b.rightProductionConnection },
        { new Vector3Int(0,  1,  0), b => b.topRightProductionConnection },
        { new Vector3Int(-1, 1,  0), b => b.topLeftProductionConnection  },
        { new Vector3Int(-1, 0,  0), b => b.leftProductionConnection },
        { new Vector3Int(-1,-1,  0), b => b.bottomLeftProductionConnection },
        { new Vector3Int(0, -1,  0), b => b.bottomRightProductionConnection },
    };
    
    /// <summary>
    /// Same offsets as the activation tables, returning the segment instead of showing it.
    /// </summary>
    private static readonly Dictionary<Vector3Int, Func<BuildingBase, GameObject>> goMapOddRow = new()
    {
        { new Vector3Int(1,  0,  0), b => b.rightProductionConnection },
        { new Vector3Int(1,  1,  0), b => b.topRightProductionConnection },
        { new Vector3Int(0,  1,  0), b => b.topLeftProductionConnection  },
        { new Vector3Int(-1, 0,  0), b => b.leftProductionConnection },
        { new Vector3Int(0,-1,  0), b => b.bottomLeftProductionConnection },
        { new Vector3Int(1, -1,  0), b => b.bottomRightProductionConnection },
    };

    public abstract void ProductionCalculationAndDisplay(List<TileNode> neighbors);

    /// <summary>
    /// Returns the inbound connection GO for a given producer neighbor, or null if not adjacent.
    /// </summary>
    public GameObject GetInboundConnectionGO(ResourceBuilding neighbor)
    {
        // Null when either building has no tile, or when the offset is not one of the six
        // neighbour offsets.
        if (neighbor?.tileNode == null || tileNode == null) return null;

        Vector3Int offset = Vector3Int.RoundToInt(neighbor.tileNode.cellPosition)
                            - Vector3Int.RoundToInt(tileNode.cellPosition);

        Vector3Int pos = Vector3Int.RoundToInt(tileNode.cellPosition);
        // Parity comes from this building's row, not the neighbour's; for y = -3 the remainder is
        // -1, which still counts as odd.
        bool isOddRow = (pos.y % 2 != 0);
        var table = isOddRow ? goMapOddRow : goMapEvenRow;
        return table.TryGetValue(offset, out var accessor) ? accessor(this) : null;
    }
    
    public void ResetInboundConnexion()
    {
        leftProductionConnection.SetActive(false);
        rightProductionConnection.SetActive(false);
        topLeftProductionConnection.SetActive(false);
        topRightProductionConnection.SetActive(false);
        bottomRightProductionConnection.SetActive(false);
        bottomLeftProductionConnection.SetActive(false);
    }

    public void RefreshInboundConnections()
    {
        Debug.Log("RefreshInboundConnections" + transform.name);
        // Hiding all six first leaves only currently supplying neighbours shown. tileNode must be
        // set, since its neighbour list is read without a check.
        ResetInboundConnexion();

        // Uses the neighbour CACHE instead of walking all 6 directions through the tilemap
        foreach (var neighborTile in tileNode.neighbors)
        {
            var neighbor = neighborTile.buildingGameObject
                ? neighborTile.buildingGameObject.GetComponent<ResourceBuilding>()
                : null;

            if (neighbor != null && neighbor.ProvidesOutputTo(this))
            {
                ActivateInboundConnexion(neighbor);
            }
        }
    }
    
    public void ActivateInboundConnexion(ResourceBuilding neighbor)
    { 
        Vector3Int neighborPos = Vector3Int.RoundToInt(neighbor.tileNode.cellPosition);
        Vector3Int pos = Vector3Int.RoundToInt(tileNode.cellPosition);
        Vector3Int offset = neighborPos - pos;

        bool isOddRow = (pos.y % 2 != 0);
        var table = isOddRow ? mapOddRow : mapEvenRow;

        // An offset outside the table, such as a non-adjacent producer, shows nothing and only
        // logs a warning.
        if (table.TryGetValue(offset, out var action))
        {
            Debug.Log($"ActivateInboundConnexion dir={offset} (row {(isOddRow ? "odd" : "even")})");
            action(this);
        }
        else
        {
            Debug.LogWarning($"[ActivateInboundConnexion] Direction inconnue {offset} pour row {(isOddRow ? "odd" : "even")}.");
        }
    }
    
    public void RefreshBoundConnectionsAround(TileNode center)
    {
        Debug.Log("RefreshConnectionsAround");
        // A set, so the centre and each neighbour are processed once.
        var tiles = new HashSet<TileNode> { center };
	    tiles.UnionWith(center.neighbors);
	
	    foreach (var t in tiles)
	    {
	        var b = t.buildingGameObject?.GetComponent<ResourceBuilding>();
	        if (b != null)
	        {
	            // Each producer rebinds against its own neighbours, which can lie two tiles from
	            // center.
	            b.AutoBindLocalConsumers(b.tileNode.neighbors);
	        }
	    }
    }

    /// <summary>
    /// Called by Spawn after this building has been placed on its tile.
    /// Override it in subclasses to hook signals or run any post-spawn setup.
    /// </summary>
    public virtual void OnPostSpawn() { }

    // ---- GAMEPLAY EVENTS -----------------------------------------------

    // Called right after this building and a neighbor swapped tiles.
    public virtual void OnSwapped(TileNode nodeA, TileNode nodeB) { }

    // Called when the player empowers this building's tile.
    public virtual void OnEmpowered() { }

    // Called when the player curses this building's tile.
    public virtual void OnCursed()
    {
        // The base reaction only logs; subclasses override it.
        Debug.Log("BuildingBase OnCursed");
    }

}
