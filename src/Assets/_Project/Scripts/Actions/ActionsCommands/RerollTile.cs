/*
 * Reroll command that changes one cell's TileType. SetTile flickers the cell and opens
 * RerollTilesUI at its world position, and SetTargetType can fix the new type. Execute waits 0.2
 * s, then ChangeTileType applies either the target type or a random type that differs from the
 * current one and is not UnderWater or All. Afterwards it stops the flicker, hides the UI and
 * confirms with ActionManager.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

public class RerollTile : ICommand
{
    // ──────────────────────────────────────────────────────
    Vector3Int? _tile;
    Tween _flickerTween;
    /// <summary>
    /// When left null, ChangeTileType draws a random type instead.
    /// </summary>
    TileType? _targetType;

    public void SetTile(Vector3Int cell)
    {
        // Écrase toute précédente animation
        StopFlicker();

        // The stopped flicker's OnKill has already restored the previous cell's color, so moving
        // to another cell leaves no black tile behind.
        _tile = cell;
        StartFlicker(cell);

        // Affiche l’UI locale
        var node = MapManager.Instance.graph.TryGetValue(cell, out var n) ? n : null;
        // Cells absent from the graph still flicker but get no reroll UI.
        if (node != null)
        {
            Vector3 worldPos = MapManager.Instance.tilemap.GetCellCenterWorld(cell);
            RerollTilesUI.Instance.ShowAtWorldPosition(worldPos, node);
        }
    }

    public void SetTargetType(TileType t) => _targetType = t;

    /* ------------------------------------------------------------------ */
    /*  Exécution : attend 0,2 s puis change le type                      */
    /* ------------------------------------------------------------------ */
    public void Execute()
    {
        if (_tile == null)
        {
            Debug.LogWarning("[RerollTile] Execute sans tile.");
            return;
        }

        DOTween.Sequence()
               .AppendInterval(0.2f)
               .AppendCallback(ChangeTileType);
    }

    /// <summary>
    /// Cancel leaves _tile and _targetType set; only the flicker and the UI are cleared.
    /// </summary>
    public void Cancel()
    {
        StopFlicker();
        RerollTilesUI.Instance.Hide();
        Debug.Log("[RerollTile] Cancel");
    }

    /* === internes ==================================================== */
    void StartFlicker(Vector3Int cell)
    {
        var tilemap = MapManager.Instance.tilemap;
        tilemap.SetTileFlags(cell, TileFlags.None);

        // The color is read before blinking starts and written back by OnKill, so stopping the
        // flicker leaves the cell as it was.
        Color original = tilemap.GetColor(cell);
        Color highlight = Color.black;                // clignote en noir

        _flickerTween = DOTween.Sequence()
            .AppendCallback(() => tilemap.SetColor(cell, highlight))
            .AppendInterval(0.15f)
            .AppendCallback(() => tilemap.SetColor(cell, original))
            .AppendInterval(0.15f)
            .SetLoops(-1)
            .OnKill(() => tilemap.SetColor(cell, original));  // rétablit à la fin
    }

    void StopFlicker()
    {
        // IsActive skips a tween that DOTween has already killed.
        if (_flickerTween != null && _flickerTween.IsActive())
        {
            _flickerTween.Kill(false);
        }
            
        _flickerTween = null;
    }

    void ChangeTileType()
    {
        if (_tile == null) return;
        var cell = _tile.Value;

        TileType t;

        if (_targetType.HasValue)
        {
            t = _targetType.Value;
        }
        else
        {
            /* types pouvant sortir du pool */
            TileType current = MapManager.Instance.GetTileType(cell);

            // Build the candidate list and shuffle it
            List<TileType> candidates = System.Enum.GetValues(typeof(TileType))
                .Cast<TileType>()
                .Where(tt => tt != TileType.UnderWater && tt != TileType.All && tt != current)
                .ToList();
            // Shuffling and then taking index 0 selects one candidate at random.
            GameRng.Shuffle(candidates);

            // Pick the first element
            t = candidates[0];
        }

        MapManager.Instance.SetTileType(cell, t);

        StopFlicker();
        RerollTilesUI.Instance.Hide();

        ActionManager.Instance.ConfirmCommandExecuted(this);
    }
}
