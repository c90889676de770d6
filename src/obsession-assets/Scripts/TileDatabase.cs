/*
 * Singleton that maps each tile type to its sprite and can build filtered copies of that map.
 * Awake keeps the first instance and destroys later duplicates.
 */
using UnityEngine;
using AYellowpaper.SerializedCollections;

public class TileDatabase : MonoBehaviour
{
    public static TileDatabase Instance { get; private set; }
    public SerializedDictionary<TileType, Sprite> tilesSprites;

    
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
    /// Copies each entry whose key is not in excludedTypes into a new dictionary and leaves the
    /// stored one unchanged. Called with no arguments, it returns a full copy.
    /// </summary>
    public SerializedDictionary<TileType, Sprite> GetTilesExcluding(params TileType[] excludedTypes)
    {
        var result = new SerializedDictionary<TileType, Sprite>();

        foreach (var kvp in tilesSprites)
        {
            if (!System.Linq.Enumerable.Contains(excludedTypes, kvp.Key))
            {
                result.Add(kvp.Key, kvp.Value);
            }
        }

        return result;
    }
}
