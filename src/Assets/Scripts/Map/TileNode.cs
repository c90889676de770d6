using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TileNode
{
    public Vector3 position;                // World-space center
    public Vector3 cellPosition;            // Tile grid coordinates
    /// <summary>
    /// Not serialized, so a node restored by serialization can hold null here. The Is* checks below
    /// guard against that.
    /// </summary>
    [NonSerialized] public List<TileNode> neighbors;

    public TileType tileType;               // Forest / Field / River... (mapped from sprite or object)
    public GameObject buildingGameObject;   // Building object on this tile (if any)
    public TileState state;                 // Calm / Cursed / Empowered

    public TileNode(Vector3 position, Vector3 cellPosition)
    {
        this.position = position;
        this.cellPosition = cellPosition;
        neighbors = new List<TileNode>();
    }

    /// <summary>
    /// Can be built if a neighbor tile has an allowed type.
    /// </summary>
    public bool CanBeBuildNeihbors(BuildingData buildingToBuild)
    {
        foreach (var neighbor in neighbors)
        {
            // Subset test on flags: matches when all of the neighbor's type bits lie in the
            // required mask. A type with no bits set always matches, and no neighbors means false.
            if ((buildingToBuild.requiredNeighborTileType & neighbor.tileType) == neighbor.tileType)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Can be built if this tile type is allowed by the card.
    /// </summary>
    public bool CanBeBuild(BuildingData buildingToBuild)
    {
        // Same subset test, applied to this tile's own type.
        return (buildingToBuild.allowedTileTypes & tileType) == tileType;
    }

    /// <summary>
    /// Returns true if at least one neighbor tile has a building.
    /// </summary>
    public bool HasNeighboors()
    {
        foreach(var neighboors in neighbors)
        {
            if (neighboors.buildingGameObject != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Trigger production recalculation for the building on this tile.
    /// </summary>
    public void ProductionCalculationAndDisplay()
    {
        Debug.Log("Turn Calculation");
        if (buildingGameObject != null)
        {
            var buildingBase = buildingGameObject.GetComponent<BuildingBase>();
            if (buildingBase != null)
            {
                buildingBase.ProductionCalculationAndDisplay(neighbors);
            }
        }
    }

    /// <summary>
    /// True if any neighbor tile is Water.
    /// </summary>
    public bool IsAdjacentToWater()
    {
        if (neighbors == null) return false;
        foreach (var neighbor in neighbors)
        {
            if (neighbor.tileType == TileType.Water)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True if any neighbor tile is Empowered.
    /// </summary>
    public bool IsAdjacentToEmpower()
    {
        if (neighbors == null) return false;
        foreach (var neighboor in neighbors)
        {
            if (neighboor.state == TileState.Empowered)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True if any neighbor tile is Cursed.
    /// </summary>
    public bool IsAdjacentToCurse()
    {
        if (neighbors == null) return false;
        foreach (var neighboor in neighbors)
        {
            if (neighboor.state == TileState.Cursed)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True if at least N of the neighbor tiles contain a building.
    /// </summary>
    public bool IsAdjacentToXBuildings(int numberOfBuildings)
    {
        if (neighbors == null) return false;
        int count = 0;
        foreach (var neighboor in neighbors)
        {
            // Uses Unity's GameObject truth test, so a destroyed building counts as an empty
            // neighbor.
            if (neighboor.buildingGameObject)
            {
                count++;
            }
        }

        // A count of 0 or less is always satisfied once neighbors is non-null.
        if (count >= numberOfBuildings)
        {
            return true;
        }
        return false;
    }

    public bool IsAdjacentToHouse()
    {
        if (neighbors == null) return false;

        foreach (var neighbor in neighbors)
        {
            if (neighbor.buildingGameObject != null &&
                neighbor.buildingGameObject.GetComponent<HouseBuilding>() != null)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsEmpoweredLike(ArtifactContext ctx)
    {
        if (state == TileState.Empowered)
            return true;
    
        // An artifact flag lets cursed tiles count as empowered.
        if (state == TileState.Cursed && ctx.gameplayCursedActAsEmpowered)
            return true;

        return false;
    }

    /// <summary>
    /// Every listed type must appear among the neighbors, and one neighbor can satisfy repeated
    /// entries. A null or empty list returns false.
    /// </summary>
    public bool IsAdjacentToAllTileTypes(params TileType[] tileTypes)
    {
        if (neighbors == null || tileTypes == null || tileTypes.Length == 0)
            return false;

        foreach (TileType required in tileTypes)
        {
            bool found = false;
            foreach (TileNode neighbor in neighbors)
            {
                if (neighbor != null && neighbor.tileType == required)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                return false;
        }
        return true;
    }
}
