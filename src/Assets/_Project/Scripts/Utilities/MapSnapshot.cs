/*
 * Saves and restores the map through MapSnapshot, a serializable list of TileEntry rows. Each row
 * holds a cell's coordinates, its TileType and TileState as enum names, and a building name.
 * CaptureCurrentMap walks MapManager's graph to build the rows. ApplyMapSnapshot rebuilds in a
 * fixed order: destroy buildings, clear the tilemap and graph, paint tiles, run UpdateGraph to
 * create nodes, restore states and spawn buildings by name from BuildingDatabase. It then runs
 * UpdateGraph again and refreshes tile consumption. Each later pass depends on the nodes created
 * by the earlier ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

[System.Serializable]
public class MapSnapshot
{
    public List<TileEntry> tiles = new List<TileEntry>();
}

[System.Serializable]
public class TileEntry
{
    public int x, y, z;          // position de la cellule
    public string tileType;      // TileType ToString()
    public string tileState;     // TileState ToString()
    public string buildingName;  // "" s’il n’y en a pas
}

public static class MapSnapshotUtility
{
    /* ------------------------------------------------------------------ */
    /*  Capture l’état actuel                                             */
    /* ------------------------------------------------------------------ */
    public static MapSnapshot CaptureCurrentMap()
    {
        var snap = new MapSnapshot();

        foreach (var kvp in MapManager.Instance.graph)
        {
            var cell = kvp.Key;
            var node = kvp.Value;

            // buildingName prefers the BuildingBase data's buildingName and falls back to the
            // GameObject's name when either is missing; cells without a building store an empty
            // string, which ApplyMapSnapshot skips.
            snap.tiles.Add(new TileEntry
            {
                x = cell.x,
                y = cell.y,
                z = cell.z,
                tileType = node.tileType.ToString(),
                tileState = node.state.ToString(),

                // si un GameObject est présent, regarde s’il porte BuildingBase
                buildingName =
                    node.buildingGameObject
                        ? node.buildingGameObject.GetComponent<BuildingBase>()?.buildingData?.buildingName
                          ?? node.buildingGameObject.name            // fallback
                        : ""
            });
        }
        return snap;
    }

    /* ------------------------------------------------------------------ */
    /*  Applique (recrée) la map depuis un snapshot                       */
    /* ------------------------------------------------------------------ */
    public static void ApplyMapSnapshot(MapSnapshot snap)
    {
        /* 1. Nettoyage : détruit tout ce qui est posé ---------------------- */
        foreach (var kvp in MapManager.Instance.graph)
        {
            var go = kvp.Value.buildingGameObject;
            // DestroyImmediate removes each building within this call, before the graph that
            // refers to them is cleared.
            if (go) Object.DestroyImmediate(go);
        }
        MapManager.Instance.tilemap.ClearAllTiles();
        MapManager.Instance.graph.Clear();

        /* 2. Recréation des tuiles --------------------------------------- */
        foreach (var t in snap.tiles)
        {
            Vector3Int cell = new Vector3Int(t.x, t.y, t.z);

            // An unparsable tile type skips the cell entirely: nothing is painted, so the state
            // and building passes find no node and continue.
            if (System.Enum.TryParse(t.tileType, out TileType tt))
                MapManager.Instance.PaintTile(tt, cell);
        }
        // States can only be restored after this call has built TileNodes for the painted tiles.
        MapManager.Instance.UpdateGraph();   // crée les TileNodes

        /* 3. Restauration des états -------------------------------------- */
        foreach (var t in snap.tiles)
        {
            Vector3Int cell = new Vector3Int(t.x, t.y, t.z);

            /* état de la tuile ------------------------------------------------- */
            if (!MapManager.Instance.graph.TryGetValue(cell, out TileNode node))
                continue;

            // An unparsable state leaves whatever state UpdateGraph gave the node.
            if (System.Enum.TryParse(t.tileState, out TileState st))
                node.state = st;
        }

        /* 4. Bâtiments --------------------------------------------------- */
        foreach (var t in snap.tiles)
        {
            if (string.IsNullOrEmpty(t.buildingName)) continue;

            Vector3Int cell = new Vector3Int(t.x, t.y, t.z);

            if (!MapManager.Instance.graph.TryGetValue(cell, out TileNode node))
                continue;

            BuildingDatabase db = BuildingDatabase.Instance;
            // The house entry is checked first, then the first non-null entry in buildings with
            // the same name; a name that matches neither, such as one saved from the GameObject
            // fallback, logs a warning and spawns nothing.
            BuildingData data =
                  (db.house != null && db.house.buildingName == t.buildingName) ? db.house :
                  db.buildings.FirstOrDefault(b => b && b.buildingName == t.buildingName);

            if (data != null)
                BuildingBase.Spawn(cell, data, node);
            else
                Debug.LogWarning($"[Snapshot] BuildingData introuvable: {t.buildingName}");
        }

        /* 5. Remettre à jour le graphe et le gameplay -------------------- */
        MapManager.Instance.UpdateGraph();                 // adjacents / mers
        // Consumption is refreshed once, after tiles, states and buildings are all in place.
        TurnManager.Instance.RefreshAllTilesConsumption(true);
    }
}
