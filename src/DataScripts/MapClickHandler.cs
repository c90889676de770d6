/*
 * Turns a left click on the map into a game move. A press that is not over UI, followed by a
 * release within 10 pixels on each axis, counts as a click and is mapped to a tilemap cell. The
 * cell goes to the active action command if there is one; otherwise it is used to build the card
 * the player selected. Clicks are ignored outside the Idle state, on cells missing from the map
 * graph, and away from a tutorial-locked cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapClickHandler : MonoBehaviour
{
    public static MapClickHandler Instance { get; private set; }

    // Set by CardUI when the player picks a card to build
    public CardUI cardSelected;

    private const float MaxClickMovePixels = 10f;

    private Vector3 pressPosition;
    private bool pressedOnMap;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    private void Update()
    {
        // A click is a press and release on the map without dragging the camera
        if (Input.GetMouseButtonDown(0))
        {
            pressPosition = Input.mousePosition;
            // A press over a UI element marks the gesture as off the map, so its release is
            // ignored; with no EventSystem, every press counts.
            pressedOnMap = EventSystem.current == null || !EventSystem.current.IsPointerOverGameObject();
        }

        if (!Input.GetMouseButtonUp(0) || !pressedOnMap)
            return;

        pressedOnMap = false;
        Vector3 moved = Input.mousePosition - pressPosition;
        // Each axis is checked on its own, so a drag of 8 px right and 8 px up still counts as a
        // click.
        if (Mathf.Abs(moved.x) > MaxClickMovePixels || Mathf.Abs(moved.y) > MaxClickMovePixels)
            return;

        if (GameManager.Instance.gameState != GameState.Idle)
            return;

        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        worldPosition.z = 0f;
        Vector3Int cell = MapManager.Instance.tilemap.WorldToCell(worldPosition);

        if (!MapManager.Instance.graph.ContainsKey(cell))
            return;

        if (MapManager.Instance.TutorialLockedCell.HasValue && cell != MapManager.Instance.TutorialLockedCell.Value)
            return;

        if (ActionManager.Instance.CurrentCommand != null)
            ClickWithAction(cell);
        else if (cardSelected != null)
            BuildSelectedCard(cell);
    }

    private void ClickWithAction(Vector3Int cell)
    {
        switch (ActionManager.Instance.CurrentCommand)
        {
            case MoveTile moveTile:
                moveTile.SetTile(cell);
                break;
            case RerollTile rerollTile:
                rerollTile.SetTile(cell);
                break;
            // Empower commands run as soon as they get a cell, while move and reroll are only
            // given the cell here.
            case EmpowerCommandBase empower:
                empower.SetTile(cell);
                ActionManager.Instance.ExecuteCurrentCommand();
                break;
        }
    }

    private void BuildSelectedCard(Vector3Int cell)
    {
        CardUI card = cardSelected;
        // A failed build returns early, so the card stays selected and the preview keeps showing,
        // letting the player try another cell.
        if (!MapManager.Instance.TryToBuildBuilding(card.Card.GetBuildingData(), cell))
            return;

        if (card.isCarouselCard)
        {
            // This turn's card: it leaves the carousel until the next turn's reroll
            TurnManager.Instance.BuildingConstructedThisTurn = true;
            TurnManager.Instance.SetEndTurnButtonActive(true);
            card.Unfreeze();
            card.PlayFromCarousel();
        }
        else
        {
            // A house card is used up (CarouselManager drops the null entry on the next draw)
            Destroy(card.gameObject);
        }

        cardSelected = null;
        CarouselManager.Instance.mousePreviewBuilding.SetActive(false);
        MapManager.Instance.ResetHighlightPossibleBuildingLocation();
    }
}
