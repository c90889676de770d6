/*
 * Scripts a four-turn guided tutorial on top of the running game. StartTutorial locks the camera,
 * hands the three fixed card offers and the optional artifact offer to their managers, disables
 * action buttons and starts the TutorialObserver coroutine. The observer gates on GameManager
 * state and the zero-based turn number, then runs one step coroutine per turn. Each step dims
 * every carousel card but one, pins a map cell through TutorialLockedCell, shows localized
 * floating texts and waits on polled conditions or one-shot events. Transient texts are tracked in
 * _spawnedTexts, and a single sticky text is kept apart from them so it survives ClearTexts.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;

public class TutorialFlowManager : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake to run; later duplicates destroy their own GameObject.
    /// </summary>
    public static TutorialFlowManager Instance { get; private set; }
    /// <summary>
    /// True from StartTutorial until the closing dialog has been dismissed.
    /// </summary>
    public bool IsActive { get; private set; }
    /// <summary>
    /// True only until the intro dialog is dismissed.
    /// </summary>
    public bool IsBlocking { get; private set; }

    [Header("Tour 1 — Cartes")]
    [SerializeField] private string[] turn1Cards = { "carrot_farm", "woodcutter", "mine", "well" };
    [SerializeField] private int      turn1MustPickIndex = 2;             // le joueur doit poser la Mine

    [Header("Tour 2 — Cartes")]
    [SerializeField] private string[] turn2Cards = { "sawmill", "quarry", "wheat_farm", "bakery" };

    [SerializeField] private int      turn2MustPickIndex = 0;             // index de Scierie dans turn2Cards

    [Header("Tour 3 — Cartes")]
    [SerializeField] private string[] turn3Cards = { "sawmill", "quarry", "wheat_farm", "bakery" };

    [SerializeField] private int      turn3MustPickIndex;

    [Header("Artifacts")]
    [SerializeField] private ArtifactId[] tutorialArtifactOffer;          // les 2 artefacts imposés
    [SerializeField] private int      tutorialForcedArtifactIndex = 0;    // celui qu'on highlight comme recommandé

    [Header("Tutorial Text")]
    [SerializeField] private GameObject prefabTutorialText;
    [SerializeField] private Transform  tutorialTextContainer;

    private void Awake() {
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// Reads Camera.main and the CarouselManager and ArtifactChoiceManager singletons immediately,
    /// so those must already exist; the offers are passed in turn order 1, 2, 3.
    /// </summary>
    public void StartTutorial() {
        IsActive    = true;
        IsBlocking  = true;
        Camera.main.GetComponent<CameraController>().IsLocked = true;
        CarouselManager.Instance.SetTutorialOffers(new[] { turn1Cards, turn2Cards, turn3Cards });

        // The artifact offer is overridden only when a non-empty list is configured; otherwise the
        // artifact choice runs normally.
        if (tutorialArtifactOffer != null && tutorialArtifactOffer.Length > 0)
            ArtifactChoiceManager.Instance.SetTutorialArtifacts(tutorialArtifactOffer, tutorialForcedArtifactIndex);

        LockActions();
        StartCoroutine(TutorialObserver());
    }

    IEnumerator TutorialObserver() {
        DisableMapTooltip();

        yield return DialogBox.Instance.ShowAndWait(L("tutorial.intro.title"), L("tutorial.intro.body"));

        IsBlocking = false;

        // Locks again once the intro dialog closes, so action buttons stay disabled through the
        // turn 0 draw.
        LockActions();

        // The 30 s limit is counted in frame time; on timeout only a warning is logged and the
        // flow continues to the Idle wait, which has no limit.
        float tutorialTimeout = 30f;
        float tutorialElapsed = 0f;
        while ((GameManager.Instance.gameState != GameState.DrawCardFromDeck
               || TurnManager.Instance.currentNumberTurn != 0)
               && tutorialElapsed < tutorialTimeout) {
            tutorialElapsed += Time.deltaTime;
            yield return null;
        }
        if (tutorialElapsed >= tutorialTimeout)
            Debug.LogWarning("[Tutorial] Timeout waiting for turn 0 draw.");

        yield return new WaitUntil(() => GameManager.Instance.gameState == GameState.Idle);

        yield return Turn1Steps();

        ClearTexts();
        // Sticky, so it survives every ClearTexts until Turn2Steps replaces it.
        ShowStickyText(L("tutorial.observer.turn1_result"), new Vector3(-3.63f, 3.3f), TutorialArrow.Top);

        // Turns are zero-based: the second turn is number 1, and Turn4Steps runs after the
        // DrawCardFromDeck of turn number 3 settles to Idle.
        yield return new WaitUntil(() => GameManager.Instance.gameState == GameState.DrawCardFromDeck
                                      && TurnManager.Instance.currentNumberTurn == 1);
        yield return new WaitUntil(() => GameManager.Instance.gameState == GameState.Idle);

        LockCarouselExcept(turn2MustPickIndex);

        yield return Turn2Steps();

        UnlockCarousel();
        ClearTexts();
        // Waits 2 s before replacing any remaining texts with the decree hint.
        yield return ShowTextDelayed(L("tutorial.observer.decree_hint"), new Vector3(0f, 2.96f), 2f, TutorialArrow.Down);

        // No turn-number wait comes before this step; its first wait is for an artifact choice
        // instead.
        yield return Turn3Steps();

        yield return new WaitUntil(() => GameManager.Instance.gameState == GameState.DrawCardFromDeck
                                      && TurnManager.Instance.currentNumberTurn == 3);
        yield return new WaitUntil(() => GameManager.Instance.gameState == GameState.Idle);

        yield return Turn4Steps();

        UnlockCarousel();
        UnlockActions();

        ClearTexts();
        ClearStickyText();
        yield return DialogBox.Instance.ShowAndWait(L("tutorial.end.title"), L("tutorial.end.body"));

        // The camera stays locked until the closing dialog is dismissed.
        Camera.main.GetComponent<CameraController>().IsLocked = false;
        IsActive = false;
    }

    // --- Steps ---

    IEnumerator Turn1Steps() {
        // Turn 1 in two placements: the allowed carousel card on cell (0,0,0), then a house card
        // on cell (0,-1,0).
        LockActions();
        LockCarouselExcept(turn1MustPickIndex);
        MapManager.Instance.TutorialLockedCell = new Vector3Int(0, 0, 0);
        ShowText(L("tutorial.turn1.build_fishery"), new Vector3(0.65f, -1.75f), TutorialArrow.Down);

        yield return WaitCardSelected();
        ShowText(L("tutorial.turn1.fishery_constraint"), new Vector3(0f, 1.51f), TutorialArrow.Down);

        yield return WaitBuildingPlaced();

        // End turn stays disabled between the first building and the house, so the turn cannot end
        // before the house is placed.
        TurnManager.Instance.SetEndTurnButtonActive(false);

        MapManager.Instance.TutorialLockedCell = new Vector3Int(0, -1, 0);
        // An index of -1 matches no carousel card, so all of them dim while allowHouses leaves the
        // house cards usable.
        LockCarouselExcept(-1, allowHouses: true);
        ShowText(L("tutorial.turn1.house_hint"), new Vector3(4.01f, -1.76f), TutorialArrow.Down);

        yield return WaitCardSelected();
        ShowText(L("tutorial.turn1.build_house"), new Vector3(0.44f, -1.23f), TutorialArrow.Top);

        yield return WaitHousePlaced();

        TurnManager.Instance.SetEndTurnButtonActive(true);

        ShowText(L("tutorial.turn1.house_fed"), new Vector3(-1.96f, 0.07f), TutorialArrow.Right);
        // AddText stacks on top of the ShowText prompt, so three texts are visible together.
        AddText(L("tutorial.turn1.house_tax"), new Vector3(2.72f, -0.27f), TutorialArrow.Left);
        AddText(L("tutorial.turn1.end_turn_hint"), new Vector3(4.11f, -3.84f), TutorialArrow.Right);

        yield return WaitEndTurn();
    }

    /// <summary>
    /// While the player picks the required card, hovering it once spawns extra guidance texts
    /// through OnSmokehouseCardHovered.
    /// </summary>
    IEnumerator Turn2Steps() {
        LockActions();
        var cards = CarouselManager.Instance.carouselCards;
        // Guards against a configured index outside the current carousel or an empty slot; without
        // a card, no hover texts appear.
        if (turn2MustPickIndex >= 0 && turn2MustPickIndex < cards.Count && cards[turn2MustPickIndex] != null) {
            var smokehouseCard = cards[turn2MustPickIndex].GetComponent<CardUI>();
            if (smokehouseCard != null) smokehouseCard.OnCardHovered += OnSmokehouseCardHovered;
        }
        var buildSmokehouseText = AddText(L("tutorial.turn2.build_smokehouse"), new Vector3(-1.98f, -1.84f), TutorialArrow.Down);
        MapManager.Instance.TutorialLockedCell = new Vector3Int(-1, -1, 0);

        yield return WaitCardSelected();

        // Removed from the tracked list before fading, so a later ClearTexts does not act on it
        // again.
        _spawnedTexts.Remove(buildSmokehouseText);
        buildSmokehouseText.GetComponent<TextTutorial>()?.FadeOutAndDestroy();
        AddText(L("tutorial.turn2.build_smokehouse_here"), new Vector3(-0.44f, 0.59f), TutorialArrow.Down);

        yield return WaitBuildingPlaced();

        TurnManager.Instance.SetEndTurnButtonActive(false);

        // ShowText also clears any hover texts still in _spawnedTexts.
        ShowText(L("tutorial.turn2.reroute_context"), new Vector3(-2.65f, -0.27f), TutorialArrow.Right);
        AddText(L("tutorial.turn2.reroute_action"), new Vector3(0.03f, 1.31f), TutorialArrow.Down);

        // If no resource building named "fishery" is on the map, this finishes at once and the
        // flow moves on.
        yield return WaitBuildingRerouted("fishery");
  
        ClearStickyText();
        ShowStickyText(L("tutorial.turn2.income_result"), new Vector3(-3.63f, 3.3f), TutorialArrow.Top);
        ClearTexts();
        ShowText(L("tutorial.turn2.chain_complete"), new Vector3(0f, -1.02f), TutorialArrow.Top);
        // Reuses the turn 1 end-turn key and position.
        AddText(L("tutorial.turn1.end_turn_hint"), new Vector3(4.11f, -3.84f), TutorialArrow.Right);

        TurnManager.Instance.SetEndTurnButtonActive(true);

        yield return WaitEndTurn();
    }

    IEnumerator Turn3Steps() {
        LockActions();
        // Dims every carousel card while the artifact choice is pending.
        LockCarouselExcept(-1);

        yield return WaitArtifactChosen();
        ClearTexts();
        ShowText(L("tutorial.turn3.decree_result"), new Vector3(2.62f, -0.24f), TutorialArrow.Left);

        // The map tooltip, disabled since the start, is enabled so hovering a house can show it.
        EnableMapTooltip();
        yield return WaitHouseHovered();
        ClearTexts();
        UnlockCarousel();

        ShowText(L("tutorial.turn3.wheat_miller_intro"), new Vector3(1.32f, -1.9f), TutorialArrow.Down);
        AddText(L("tutorial.turn3.freeze_hint"), new Vector3(4.45f, -3.18f), TutorialArrow.Left);

        // Completes once the carousel card at index 3, the fourth slot, reports the frozen state.
        yield return WaitCardFrozen(3);

        var rerollCell = new Vector3Int(1, -2, 0);

        ShowText(L("tutorial.turn3.cropfield_needed"), new Vector3(3.04f, -3.32f), TutorialArrow.Left);
        AddText(L("tutorial.turn3.requalify_hint"), new Vector3(-4.91f, -2.04f), TutorialArrow.Down);
        MapManager.Instance.TutorialLockedCell = rerollCell;
        MapManager.Instance.HighlightSingleCell(rerollCell);

        // All action buttons are dimmed, then only the RerollTile button is refreshed back to its
        // own state.
        LockActions();
        UnlockActions(ActionId.RerollTile);
        // Restricts the reroll picker to CropField until the target cell has been reclassified.
        RerollTilesUI.Instance.AllowedTileTypes = new[] { TileType.CropField };

        // Resolves on the next OnCommandSet event raised by ActionManager.
        yield return WaitActionActivated(ActionId.RerollTile);
        ShowText(L("tutorial.turn3.requalify_target_hint"), new Vector3(3.1f, -1.02f), TutorialArrow.Left);

        // Polled every frame until the pinned cell reads as CropField.
        yield return WaitTileReclassifiedTo(rerollCell, TileType.CropField);
        RerollTilesUI.Instance.AllowedTileTypes = null;
        MapManager.Instance.TutorialLockedCell = null;
        MapManager.Instance.ResetHighlightPossibleBuildingLocation();
        LockActions();
        ShowText(L("tutorial.turn3.build_wheat"), new Vector3(3.1f, -1.02f), TutorialArrow.Left);
        // Only the card at index 2 stays usable for the wheat building.
        LockCarouselExcept(2);

        yield return WaitBuildingPlaced();
        ClearTexts();
        yield return WaitEndTurn();
    }

    IEnumerator Turn4Steps() {
        LockActions();
        ClearTexts();
        ShowText(L("tutorial.turn4.build_miller"), new Vector3(2.0f, -1.69f), TutorialArrow.Down);
        LockCarouselExcept(3);
        // Pins the miller to cell (0,-2,0) while only carousel index 3 is usable.
        MapManager.Instance.TutorialLockedCell = new Vector3Int(0, -2, 0);

        yield return WaitBuildingPlaced();

        ClearTexts();
        MapManager.Instance.TutorialLockedCell = null;
        UnlockCarousel();

        yield return WaitEndTurn();
    }

    // --- Helpers ---

    static string L(string key) {
        // Looks up key synchronously in the "tutorial" string table.
        return LocalizationSettings.StringDatabase.GetLocalizedString("tutorial", key);
    }

    /// <summary>
    /// Replaces every tracked transient text; the sticky text is untouched.
    /// </summary>
    void ShowText(string text, Vector3 worldPos, TutorialArrow arrow = TutorialArrow.None) {
        ClearTexts();
        AddText(text, worldPos, arrow);
    }

    /// <summary>
    /// A delay of 0 or less shows the text on the same frame.
    /// </summary>
    IEnumerator ShowTextDelayed(string text, Vector3 worldPos, float delay = 0f, TutorialArrow arrow = TutorialArrow.None) {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);
        ShowText(text, worldPos, arrow);
    }

    /// <summary>
    /// The world position is turned into a screen position once at spawn, so the text does not
    /// follow later camera movement.
    /// </summary>
    GameObject AddText(string text, Vector3 worldPos, TutorialArrow arrow = TutorialArrow.None) {
        var go = Instantiate(prefabTutorialText, tutorialTextContainer);
        go.transform.position = Camera.main.WorldToScreenPoint(worldPos);
        var tt = go.GetComponent<TextTutorial>();
        tt.SetText(text);
        tt.SetArrow(arrow);
        _spawnedTexts.Add(go);
        return go;
    }

    /// <summary>
    /// Done when the carousel's mouse preview building exists and is active, meaning a card is
    /// being held for placement.
    /// </summary>
    IEnumerator WaitCardSelected() {
        yield return new WaitUntil(() =>
            CarouselManager.Instance.mousePreviewBuilding != null
            && CarouselManager.Instance.mousePreviewBuilding.activeSelf);
    }

    /// <summary>
    /// Done on the first frame the turn's construction flag is true, so it only signals a new
    /// placement if the flag was false when the wait began.
    /// </summary>
    IEnumerator WaitBuildingPlaced() {
        yield return new WaitUntil(() => TurnManager.Instance.BuildingConstructedThisTurn);
    }

    /// <summary>
    /// Bounds and null are rechecked every frame because the carousel list can change while
    /// waiting.
    /// </summary>
    IEnumerator WaitCardFrozen(int index) {
        yield return new WaitUntil(() => {
            var cards = CarouselManager.Instance.carouselCards;
            return index >= 0 && index < cards.Count && cards[index] != null
                   && cards[index].Card?.cardState == CardBase.CardState.frozen;
        });
    }

    IEnumerator WaitHousePlaced() {
        yield return new WaitUntil(() => CarouselManager.Instance.housesCards.Exists(c => c == null));
    }
    /// <summary>
    /// Transient texts owned by this manager; ShowText and ClearTexts fade and forget all of them.
    /// </summary>
    private readonly List<GameObject> _spawnedTexts = new();
    /// <summary>
    /// Hover texts are also in _spawnedTexts; this second list lets them be faded on their own.
    /// </summary>
    private readonly List<GameObject> _smokehouseHoverTexts = new();

    /// <summary>
    /// Unsubscribes first so the hover texts spawn only once, however often the card is hovered.
    /// </summary>
    void OnSmokehouseCardHovered() {
        var cards = CarouselManager.Instance.carouselCards;
        if (turn2MustPickIndex >= 0 && turn2MustPickIndex < cards.Count && cards[turn2MustPickIndex] != null) {
            var cardUI = cards[turn2MustPickIndex].GetComponent<CardUI>();
            if (cardUI != null) cardUI.OnCardHovered -= OnSmokehouseCardHovered;
        }
        // Adds three texts; the navigate key is shown twice, at two positions.
        _smokehouseHoverTexts.Clear();
        _smokehouseHoverTexts.Add(AddText(L("tutorial.turn2.smokehouse_info"), new Vector3(6.08f, 3.6f), TutorialArrow.Down));
        _smokehouseHoverTexts.Add(AddText(L("tutorial.turn2.smokehouse_navigate"), new Vector3(2.81f, 1.66f), TutorialArrow.Right));
        _smokehouseHoverTexts.Add(AddText(L("tutorial.turn2.smokehouse_navigate"), new Vector3(2.81f, -0.44f), TutorialArrow.Right));
        // Listens on a static event; the handler removes itself on the first node click.
        SimpleChainViewerNode.OnNodeButtonClicked += HideSmokehouseHoverTextsOnChainNodeClicked;
    }

    /// <summary>
    /// Fades only the hover texts still alive and drops them from _spawnedTexts, leaving other
    /// tracked texts in place.
    /// </summary>
    void HideSmokehouseHoverTextsOnChainNodeClicked() {
        SimpleChainViewerNode.OnNodeButtonClicked -= HideSmokehouseHoverTextsOnChainNodeClicked;
        foreach (var go in _smokehouseHoverTexts) {
            if (go != null) {
                _spawnedTexts.Remove(go);
                go.GetComponent<TextTutorial>()?.FadeOutAndDestroy();
            }
        }
        _smokehouseHoverTexts.Clear();
    }

    /// <summary>
    /// Polls every frame: false while the pointer is over UI, otherwise true when the map cell
    /// under the mouse holds a building with a HouseBuilding component.
    /// </summary>
    IEnumerator WaitHouseHovered() {
        yield return new WaitUntil(() => {
            if (UnityEngine.EventSystems.EventSystem.current != null
                && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                return false;
            var cam = Camera.main;
            if (cam == null || MapManager.Instance == null || MapManager.Instance.tilemap == null) return false;
            var mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            // ScreenToWorldPoint keeps the camera's depth, so z is reset to the map plane before
            // converting to a cell.
            mousePos.z = 0f;
            var cell = MapManager.Instance.tilemap.WorldToCell(mousePos);
            return MapManager.Instance.graph.TryGetValue(cell, out var node)
                   && node.buildingGameObject != null
                   && node.buildingGameObject.GetComponent<HouseBuilding>() != null;
        });
    }

    /// <summary>
    /// The lambda captures a local flag; the handler is removed once the event has fired.
    /// </summary>
    IEnumerator WaitArtifactChosen() {
        bool chosen = false;
        System.Action handler = () => chosen = true;
        ArtifactChoiceManager.Instance.OnArtifactChosen += handler;
        yield return new WaitUntil(() => chosen);
        ArtifactChoiceManager.Instance.OnArtifactChosen -= handler;
    }
    IEnumerator WaitBuildingRerouted(string buildingName) {
        // Returns the first resource building whose data name matches, scanning every graph node,
        // or null.
        var building = FindResourceBuilding(buildingName);
        if (building == null) yield break;
        bool cycled = false;
        System.Action handler = () => cycled = true;
        building.OnConsumerCycled += handler;
        yield return new WaitUntil(() => cycled);
        building.OnConsumerCycled -= handler;
    }

    ResourceBuilding FindResourceBuilding(string buildingName) {
        foreach (var node in MapManager.Instance.graph.Values) {
            if (node.buildingGameObject == null) continue;
            var rb = node.buildingGameObject.GetComponent<ResourceBuilding>();
            if (rb != null && rb.buildingData.buildingName == buildingName)
                return rb;
        }
        return null;
    }

    IEnumerator WaitActionActivated(ActionId id) {
        bool activated = false;
        System.Action<ICommand> handler = _ => activated = true;
        ActionManager.Instance.OnCommandSet += handler;
        yield return new WaitUntil(() => activated);
        ActionManager.Instance.OnCommandSet -= handler;
    }

    /// <summary>
    /// Counts only executions whose LastExecutedActionId equals id at the moment the event fires.
    /// </summary>
    IEnumerator WaitActionUsed(ActionId id) {
        bool used = false;
        System.Action<ICommand> handler = _ => {
            if (ActionManager.Instance.LastExecutedActionId == id) used = true;
        };
        ActionManager.Instance.OnCommandExecuted += handler;
        yield return new WaitUntil(() => used);
        ActionManager.Instance.OnCommandExecuted -= handler;
    }

    IEnumerator WaitTileReclassifiedTo(Vector3Int cell, TileType targetType) {
        yield return new WaitUntil(() => MapManager.Instance.GetTileType(cell) == targetType);
    }

    /// <summary>
    /// Done when GameManager reaches EndTurn; each turn step ends with this wait.
    /// </summary>
    IEnumerator WaitEndTurn() {
        yield return new WaitUntil(() => GameManager.Instance.gameState == GameState.EndTurn);
    }

    /// <summary>
    /// Null-conditional calls skip entries already destroyed elsewhere before the list is emptied.
    /// </summary>
    void ClearTexts() {
        foreach (var go in _spawnedTexts)
            go?.GetComponent<TextTutorial>()?.FadeOutAndDestroy();
        _spawnedTexts.Clear();
    }

    /// <summary>
    /// Single persistent text kept outside _spawnedTexts; ShowStickyText and ClearStickyText are
    /// the only places that change it.
    /// </summary>
    GameObject _stickyText;

    /// <summary>
    /// Replaces the previous sticky text, so at most one exists at a time.
    /// </summary>
    void ShowStickyText(string text, Vector3 worldPos, TutorialArrow arrow = TutorialArrow.None) {
        ClearStickyText();
        _stickyText = Instantiate(prefabTutorialText, tutorialTextContainer);
        _stickyText.transform.position = Camera.main.WorldToScreenPoint(worldPos);
        var tt = _stickyText.GetComponent<TextTutorial>();
        tt.SetText(text);
        tt.SetArrow(arrow);
    }

    void ClearStickyText() {
        if (_stickyText != null) {
            _stickyText.GetComponent<TextTutorial>()?.FadeOutAndDestroy();
            _stickyText = null;
        }
    }

    /// <summary>
    /// Usable cards get alpha 1 and take input; the rest are dimmed to 0.4 with input and raycasts
    /// off. Cards without a CanvasGroup are left alone.
    /// </summary>
    void LockCarouselExcept(int allowedIndex, bool allowHouses = false) {
        var cards = CarouselManager.Instance.carouselCards;
        for (int i = 0; i < cards.Count; i++) {
            if (cards[i] == null) continue;
            var cg = cards[i].GetComponent<CanvasGroup>();
            if (cg == null) continue;
            bool allowed = (i == allowedIndex);
            cg.interactable = allowed;
            cg.blocksRaycasts = allowed;
            cg.alpha = allowed ? 1f : 0.4f;
        }
        foreach (var card in CarouselManager.Instance.housesCards) {
            if (card == null) continue;
            var cg = card.GetComponent<CanvasGroup>();
            if (cg == null) continue;
            cg.interactable = allowHouses;
            cg.blocksRaycasts = allowHouses;
            cg.alpha = allowHouses ? 1f : 0.4f;
        }
    }

    /// <summary>
    /// Restores full opacity and input on every carousel and house card that has a CanvasGroup.
    /// </summary>
    void UnlockCarousel() {
        foreach (var card in CarouselManager.Instance.carouselCards) {
            if (card == null) continue;
            var cg = card.GetComponent<CanvasGroup>();
            if (cg == null) continue;
            cg.interactable = true;
            cg.blocksRaycasts = true;
            cg.alpha = 1f;
        }
        foreach (var card in CarouselManager.Instance.housesCards) {
            if (card == null) continue;
            var cg = card.GetComponent<CanvasGroup>();
            if (cg == null) continue;
            cg.interactable = true;
            cg.blocksRaycasts = true;
            cg.alpha = 1f;
        }
    }

    void DisableMapTooltip() {
        if (MapToolTip.Instance != null) MapToolTip.Instance.IsDisabled = true;
    }

    void EnableMapTooltip() {
        if (MapToolTip.Instance != null) MapToolTip.Instance.IsDisabled = false;
    }

    /// <summary>
    /// Scans the scene on each call, so buttons created later are not locked until the next call.
    /// </summary>
    void LockActions() {
        foreach (var btn in Object.FindObjectsByType<ActionButtonUi>(FindObjectsSortMode.None)) {
            var cg = btn.GetComponent<CanvasGroup>();
            if (cg == null) continue;
            cg.interactable = false;
            cg.blocksRaycasts = false;
            cg.alpha = 0.4f;
        }
    }

    /// <summary>
    /// Does not force buttons on; each button's Refresh decides its own state.
    /// </summary>
    void UnlockActions() {
        foreach (var btn in Object.FindObjectsByType<ActionButtonUi>(FindObjectsSortMode.None)) {
            btn.Refresh();
        }
    }

    /// <summary>
    /// Refreshes only the buttons whose actionId appears in ids; the others keep their locked look.
    /// </summary>
    void UnlockActions(params ActionId[] ids) {
        foreach (var btn in Object.FindObjectsByType<ActionButtonUi>(FindObjectsSortMode.None)) {
            if (System.Array.IndexOf(ids, btn.actionId) >= 0) btn.Refresh();
        }
    }
}
