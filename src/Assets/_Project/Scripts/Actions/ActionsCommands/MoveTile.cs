/*
 * Two-click swap command. The first SetTile picks and flickers a source cell and highlights swap
 * targets. The second accepts a different cell only if MapManager.CanSwapBetween allows it,
 * flickers it and schedules Execute 0.1 s later. Execute stops both flickers, resets highlights
 * and tints, swaps the tiles and may generate tiles around the destination. It then returns the
 * game to Idle, confirms with ActionManager and clears the selection so the same instance starts
 * fresh.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Tilemaps;

public class MoveTile : ICommand
{
    private Vector3Int? firstTile;
    private Vector3Int? secondTile;
    private Tween firstFlickerTween;
    private Tween secondFlickerTween;

    public bool HasSource => firstTile.HasValue;

    /// <summary>
    /// Returns (0,0,0) when no source is set, so read HasSource first.
    /// </summary>
    public Vector3Int SourceCell => firstTile.GetValueOrDefault();

    public void SetTile(Vector3Int cell)
    {
        if (!firstTile.HasValue)
        {
            firstTile = cell;
            firstFlickerTween = FlickerTile(cell);
            MapManager.Instance.HighlightPossibleSwapTargets(cell);
        }
        else if (!secondTile.HasValue)
        {
            // Clicking the source again is ignored rather than deselecting it.
            if (cell == firstTile.Value)
            {
                return;
            }

            if (!MapManager.Instance.CanSwapBetween(firstTile.Value, cell))
            {
                Debug.LogWarning("[SwitchTiles] Cible invalide pour le swap (prérequis non satisfaits).");
                return;
            }

            secondTile = cell;
            secondFlickerTween = FlickerTile(cell);
            DOTween.Sequence().AppendInterval(0.1f).AppendCallback(() => Execute());
        }
    }

    public void Execute()
    {
        if (!firstTile.HasValue || !secondTile.HasValue) return;

        // Kill animation
        firstFlickerTween?.Kill(false);
        secondFlickerTween?.Kill(false);

        MapManager.Instance.ResetHighlightPossibleBuildingLocation();
        // This class's flicker has no OnKill, so tints are reset to white explicitly after the
        // kill.
        MapManager.Instance.tilemap.SetColor(firstTile.Value, Color.white);
        MapManager.Instance.tilemap.SetColor(secondTile.Value, Color.white);

        // Actual swap
        MapManager.Instance.SwapTiles(firstTile.Value, secondTile.Value);

        // After SwapTiles, only a building on the node at secondTile triggers exploration, with
        // the arguments 1 and .7f.
        if (MapManager.Instance.graph[secondTile.Value].buildingGameObject)
        {
            MapManager.Instance.ExploreAndGenerateMissingTilesAround(secondTile.Value, 1, .7f);
        }

        // Reload state 
        GameManager.Instance.ChangeState(GameState.Idle);
        ActionManager.Instance.ConfirmCommandExecuted(this);
        // Clear runs last, after the confirmation, so any later SetTile begins a new source
        // selection.
        Clear();
    }

    // Animations
    private Tween FlickerTile(Vector3Int cellPosition)
    {
        Tilemap tilemap = MapManager.Instance.tilemap;
        tilemap.SetTileFlags(cellPosition, TileFlags.None);

        Color originalColor = tilemap.GetColor(cellPosition);
        Color highlightColor = Color.black;

        return DOTween.Sequence()
            .AppendCallback(() => tilemap.SetColor(cellPosition, highlightColor)).AppendInterval(0.2f)
            .AppendCallback(() => tilemap.SetColor(cellPosition, originalColor)).AppendInterval(0.2f)
            .SetLoops(-1);
    }

    public void Cancel()
    {
        Clear();
    }

    private void Clear()
    {
        // With nothing selected, Clear only resets the highlights.
        MapManager.Instance.ResetHighlightPossibleBuildingLocation();
        if (firstTile.HasValue)
        {
            MapManager.Instance.tilemap.SetColor(firstTile.Value, Color.white);
            firstFlickerTween?.Kill(false);
            firstTile = null;
        }

        if (secondTile.HasValue)
        {
            MapManager.Instance.tilemap.SetColor(secondTile.Value, Color.white);
            secondFlickerTween?.Kill(false);
            secondTile = null;
        }
    }
}
