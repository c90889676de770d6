/*
 * Shows a world-space tooltip describing the map tile under the mouse. Update runs the check only
 * every checkInterval seconds. HandleTooltip hides the tooltip when it is disabled, when the
 * pointer is over UI, when the camera or map is missing, or when no tile is under the cursor.
 * Otherwise it rebuilds the text only when the hovered cell changes. ShowCellTooltip looks the
 * cell up in the map graph and builds localized lines for tile type, state, building production
 * and house income. lastCell and showingOnCell are shared between these steps, so Hide can skip
 * repeat calls and a return to a cell refreshes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;

public class MapToolTip : MonoBehaviour
{
    public static MapToolTip Instance { get; private set; }

    [SerializeField] private MapManager mapManager;
    [SerializeField] private SimpleTooltip tooltip; // world-space tooltip

    public bool IsDisabled { get; set; }

    /// <summary>
    /// This is only a starting value; the first tooltip is always built because showingOnCell
    /// starts false.
    /// </summary>
    private Vector3Int lastCell = new Vector3Int(999, 999, 999);
    private float checkInterval = 0.08f;
    private float nextCheckTime;
    private bool showingOnCell = false;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Update()
    {
        // With the default 0.08 s interval this runs at most about 12.5 times per second instead
        // of every frame.
        if (Time.time < nextCheckTime) return;
        nextCheckTime = Time.time + checkInterval;
        HandleTooltip();
    }

    private void HandleTooltip()
    {
        if (IsDisabled)
        {
            Hide();
            return;
        }

        // Skip when cursor is over UI
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            Hide();
            return;
        }

        var cam = Camera.main;
        if (cam == null || mapManager == null || mapManager.tilemap == null)
        {
            Hide();
            return;
        }

        // World-space mouse position
        Vector3 mouseWorld = cam.ScreenToWorldPoint(Input.mousePosition);
        // Setting z to zero puts the point on the tilemap plane instead of at the camera's depth.
        mouseWorld.z = 0f;

        // 1) Determine tile cell under cursor
        Vector3Int cell = mapManager.tilemap.WorldToCell(mouseWorld);

        // 2) Show tooltip only if a tile exists at this cell
        if (!mapManager.tilemap.HasTile(cell))
        {
            Hide();
            return;
        }

        // 3) Only refresh content when cell changes
        if (cell == lastCell && showingOnCell)
            return;

        // Hide clears showingOnCell, so moving back onto the same cell after a hide rebuilds the
        // text.
        lastCell = cell;
        showingOnCell = true;
        ShowCellTooltip(cell);
    }

    private void ShowCellTooltip(Vector3Int cell)
    {
        // Build base info from graph
        if (!mapManager.graph.TryGetValue(cell, out TileNode node))
        {
            // Graph not ready or cell not in graph: show a generic message
            tooltip.ShowTooltip("Tile");
            // This fallback text is a fixed string and is not localized.
            return;
        }

        // Tile + State (localized)
        string text =
            "<b>" + LocalizationSettings.StringDatabase.GetLocalizedString("ui_tiles", node.tileType.ToString()) + "</b>" +
            "\n" + LocalizationSettings.StringDatabase.GetLocalizedString("ui_states", node.state.ToString());

        // Building info (if any)
        var building = node.buildingGameObject?.GetComponent<ResourceBuilding>();
        // A tile can have a ResourceBuilding, a HouseBuilding, both or neither, and each component
        // found adds its own lines.
        if (building != null)
        {
            int produced = building.GetCurrentMaxConsumers();
            // Consumers count as fed only while the building is producing, so an idle building
            // shows 0 out of its capacity.
            int fed = building.isProducing ? building.BoundConsumersCount : 0;

            text += "\n" + LocalizationSettings.StringDatabase.GetLocalizedString("cards", building.buildingData.buildingName);
            text += building.isProducing
                ? "\nProduction: <color=green>" + LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "active") + "</color>"
                : "\nProduction: <color=red>" + LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "inactive") + "</color>";

            text += $"\n{LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "outputs")}: {fed}/{produced}";

            // Dots legend
            text += "\nDots: <color=#00FF00>o</color>=" + LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "feeding") +
                       "  <color=#AAAAAA>o</color>=" + LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "free") +
                       "  <color=#FFFF00>o</color>=" + LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "better_target");

            if (building.HasBetterConsumerCandidate())
            {
                text += "\n" + LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "hint_better_consumer");
            }
        }

        // House income breakdown (for HouseBuilding tiles)
        var house = node.buildingGameObject?.GetComponent<HouseBuilding>();
        if (house != null)
        {
            text += "\n" + GoldBreakdownFormatter.Format(house.ComputeGoldBreakdown());
        }

        tooltip.ShowTooltip(text);
    }

    private void Hide()
    {
        // When nothing is showing this returns early, so repeated hides on each check do not call
        // HideTooltip again.
        if (!showingOnCell) return;
        tooltip.HideTooltip();
        showingOnCell = false;
    }
}
