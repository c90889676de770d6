using System.Linq;
using UnityEngine;

/// <summary>
/// data of a building
/// </summary>
[CreateAssetMenu(fileName = "NewBuilding", menuName = "Data/BuildingData")]
public class BuildingData : ScriptableObject
{
    [Header("Building Data")]
    public string buildingName;
    public TileType allowedTileTypes;
    public TileType requiredNeighborTileType;

    public GameObject buildingPrefab; // prefab du building
    public Sprite buildingIcon; // affichage ui
    public string description;

    public ResourceData[] inputResources; // nécessaires pour produire le output
    public ResourceData[] outputResources; // matériel généré

    /// <summary>
    /// Number of tile types set in the allowedTileTypes flags; for example, a value of 6 (binary
    /// 110) gives 2.
    /// </summary>
    public int CountAllowedTileTypes()
    {
        return System.Convert.ToString((int)allowedTileTypes, 2).Count(c => c == '1');
    }

    /// <summary>
    /// Same bit count for the required-neighbour flags. A negative value is written in two's
    /// complement, so its sign bit counts as well.
    /// </summary>
    public int CountRequiredNeighborTileType()
    {
        return System.Convert.ToString((int)requiredNeighborTileType, 2).Count(c => c == '1');
    }
}
