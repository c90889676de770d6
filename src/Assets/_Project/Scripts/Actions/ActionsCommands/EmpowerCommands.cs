/*
 * Empower commands act on one chosen cell. SetTile stores the cell. Execute flickers it black,
 * waits 0.4 s and runs the subclass's DoAction; when that sequence completes, it stops the flicker
 * and reports to ActionManager. The static ApplyEmpowerToTile and ApplyCurseToTile paint a yellow
 * or red hex border, set the TileNode state, notify any BuildingBase on the cell and refresh all
 * tile consumption. Empower and Curse are thin instance wrappers around them. EmpowerTileOnly
 * empowers the chosen cell, and EmpowerTileWithCurse also curses a random non-cursed cell before
 * empowering.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Tilemaps;

public abstract class EmpowerCommandBase : ICommand
{
    /// <summary>
    /// Null until SetTile runs; Execute returns without doing anything while it is null.
    /// </summary>
    protected Vector3Int? tile;

    private Tween flickerTween;

    public void SetTile(Vector3Int cell)
    {
        tile = cell;
    }

    public void Execute()
    {
        if (!tile.HasValue)
        {
            return;
        }

        // The flicker loops forever (SetLoops(-1)), so it stops only when the completion callback
        // or Cancel kills it.
        flickerTween = FlickerTile(tile.Value);

        DOTween.Sequence()
            .AppendInterval(0.4f)
            .AppendCallback(() => DoAction(tile.Value))
            .OnComplete(() =>
            {
                // Kill(false) does not complete the tween but still fires its OnKill, which resets
                // the cell tint to white.
                flickerTween?.Kill(false);
                ActionManager.Instance.ConfirmCommandExecuted(this);
            });
    }

    public void Cancel()
    {
        flickerTween?.Kill(false);

        if (tile.HasValue)
        {
            Tilemap tilemap = MapManager.Instance.tilemap;
            // Flags are cleared again so the tilemap's color lock does not block SetColor.
            tilemap.SetTileFlags(tile.Value, TileFlags.None);
            tilemap.SetColor(tile.Value, Color.white);
        }
    }

    public static void ApplyEmpowerToTile(Vector3Int cell)
    {
        MapManager.Instance.PaintHexBorder(cell, Color.yellow);

        // État de la TileNode (logique) + bâtiment posé (si présent)
        if (MapManager.Instance.graph.TryGetValue(cell, out var node))
        {
            // A cell missing from the graph still gets its border and the consumption refresh, but
            // no state change and no building notification.
            node.state = TileState.Empowered;
            node.buildingGameObject?.GetComponent<BuildingBase>()?.OnEmpowered();
        }

        // Refresh UI
        TurnManager.Instance.RefreshAllTilesConsumption(true);
    }
    
    public static void ApplyCurseToTile(Vector3Int cell)
    {
        MapManager.Instance.PaintHexBorder(cell, Color.red);

        // État de la TileNode (logique) + bâtiment posé (si présent)
        if (MapManager.Instance.graph.TryGetValue(cell, out var node))
        {
            node.state = TileState.Cursed;
            node.buildingGameObject?.GetComponent<BuildingBase>()?.OnCursed();
        }
        
        TurnManager.Instance.RefreshAllTilesConsumption(true);
    }

    protected void Empower(Vector3Int cell)
    {
        ApplyEmpowerToTile(cell);
    }
    
    protected void Curse(Vector3Int cell)
    {
        ApplyCurseToTile(cell);
    }
    

    /// <summary>
    /// Alternates black and the color read at start every 0.2 s, one full cycle per 0.4 s; the
    /// flags are cleared first so the tilemap accepts a per-cell color.
    /// </summary>
    private Tween FlickerTile(Vector3Int cellPosition)
    {
        Tilemap tilemap = MapManager.Instance.tilemap;
        tilemap.SetTileFlags(cellPosition, TileFlags.None);

        Color original = tilemap.GetColor(cellPosition);
        Color blink    = Color.black;

        return DOTween.Sequence()
                      .AppendCallback(() => tilemap.SetColor(cellPosition, blink))
                      .AppendInterval(0.2f)
                      .AppendCallback(() => tilemap.SetColor(cellPosition, original))
                      .AppendInterval(0.2f)
                      .SetLoops(-1)
                      .OnKill(() => tilemap.SetColor(cellPosition, Color.white));
    }

    protected abstract void DoAction(Vector3Int selectedCell);
}

/* ------------------------------------------------------------------ */
/*  Sous-types concrets                                                */
/* ------------------------------------------------------------------ */
public class EmpowerTileOnly : EmpowerCommandBase
{
    protected override void DoAction(Vector3Int selectedCell)
        => Empower(selectedCell);
}

public class EmpowerTileWithCurse : EmpowerCommandBase
{
    protected override void DoAction(Vector3Int selectedCell)
    {
        // Only already cursed cells are excluded; houses and empowered cells stay eligible.
        Vector3Int cursedCell =
            MapManager.Instance.GetRandomTilePosition(selectedCell,
                                                      excludeHouses: false,
                                                      excludeEmpowered: false,
                                                      excludeCursed: true);
        // A result equal to Vector3Int.zero is treated as no candidate, so a warning is logged and
        // only the chosen cell is empowered.
        if (cursedCell == Vector3Int.zero)
        {
            Debug.LogWarning("[EmpowerTileWithCurse] No valid tile to curse.");
            Empower(selectedCell);          // empowerment simple si aucune tuile valide
            return;
        }

        // Curse runs before Empower, so if the random pick equals the chosen cell, that cell ends
        // Empowered with a yellow border.
        Curse(cursedCell);
        Empower(selectedCell);
    }
}
