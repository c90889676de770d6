/*
 * Shows a panel of tile-type buttons next to a world tile for the RerollTile command.
 * ShowAtWorldPosition rebuilds the buttons from TileDatabase, leaving out the tile's own type and
 * any type outside AllowedTileTypes, then places the panel just above the tile's screen point. A
 * click sets the chosen type on the pending RerollTile, runs it through ActionManager and hides
 * the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RerollTilesUI : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private RectTransform panel;
    [SerializeField] private GameObject rerollTileUiButtonPrefab;

    [Header("Refs")]
    [SerializeField] private Canvas rootCanvas;
    [SerializeField] private Camera worldCamera;
    [SerializeField] private float yOffset = 40f;

    public static RerollTilesUI Instance { get; private set; }
    
    /// <summary>
    /// When this is null, every type except the tile's own is offered.
    /// </summary>
    public TileType[] AllowedTileTypes { get; set; }
    
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }

        if (worldCamera == null)
            worldCamera = Camera.main;
    }

    public void ShowAtWorldPosition(Vector3 worldPos, TileNode tile)
    {
        // Buttons from the previous showing are removed first.
        for (int i = panel.childCount - 1; i >= 0; i--)
        {
            Destroy(panel.GetChild(i).gameObject);
        }
        
        foreach (var entry in TileDatabase.Instance.GetTilesExcluding(TileType.All, tile.tileType))
        {
            if (AllowedTileTypes != null && Array.IndexOf(AllowedTileTypes, entry.Key) < 0)
                continue;

            var btn = Instantiate(rerollTileUiButtonPrefab, panel);
            btn.GetComponent<Image>().sprite = entry.Value;

            // Each listener captures its own local copy of the type.
            TileType selectedType = entry.Key;

            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnTileTypeClicked(selectedType);
            });
        }
        
        panel.gameObject.SetActive(true);

        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(worldCamera, worldPos);
        // yOffset is in screen pixels and lifts the panel above the tile.
        screenPos.y += yOffset;

        RectTransform parentRect = panel.parent as RectTransform;

        // A Screen Space Overlay canvas needs a null camera for the conversion.
        Camera uiCam = (rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
            ? null
            : rootCanvas.worldCamera;

        // If the conversion fails, the panel keeps its previous position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(
            parentRect,
            screenPos,
            uiCam,
            out Vector3 worldUiPos))
        {
            panel.position = worldUiPos;
        }
    }

    public void Hide()
    {
        panel.gameObject.SetActive(false);
    }
    
    private void OnTileTypeClicked(TileType type)
    {
        // If the pending command is not a RerollTile, the click only hides the panel.
        var cmd = ActionManager.Instance.CurrentCommand as RerollTile;
        if (cmd != null)
        {
            cmd.SetTargetType(type);
            ActionManager.Instance.ExecuteCurrentCommand();
        }

        Hide();
    }
}
