/*
 * Drives one card's on-screen behaviour: what it shows, how it reacts to the pointer and number
 * keys, and its tweened movement. Populate binds a CardBase and hides every detail, then
 * ShowFaceUp, ShowFaceDown or ShowFaceDownSelectable go through ApplyState, which resets all
 * children and rebuilds them for the new VisualState. Clicks, hovers and shortcut keys are
 * filtered by the global GameManager state, and in Idle they hand the card to MapClickHandler and
 * CarouselManager. Freeze, Unfreeze, Move and the draw animation share originalY, the Y the card
 * returns to after being lifted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

public class CardUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, ILocalizedUI
{
    [Header("Reference")]
    public GameObject IconReference;
    public GameObject TextReference;
    public CardBase Card;
    CanvasGroup cg;
    [SerializeField] TextMeshProUGUI shortcutText;

    [Header("Outline")]
    public Image FrameReference;

    [Header("Construction nodes")]
    public GameObject mainNode;
    public GameObject neighborNode;

    [Header("Internal Information")]
    [SerializeField] float originalY;
    [SerializeField] bool originalYInitialized = false;

    [Header("Selection")]
    public bool isOffscreen;

    public bool isCarouselCard = false;
    public CardOfferTier cardOfferTier;
    /// <summary>
    /// -1 means no shortcut; Update only reacts to values 1 to 9.
    /// </summary>
    private int shortcutIndex = -1;
    // Event triggered when the card is hovered
    public event Action OnCardHovered;

    [Header("State")]
    [SerializeField] private VisualState state = VisualState.FaceDown;
    /// <summary>
    /// Defaults to FaceDown and changes only through ApplyState, so face-up rules in Update,
    /// Unfreeze and the pointer handlers follow whatever ApplyState last set.
    /// </summary>
    public VisualState State => state;

    public float moveDuration = 0.5f;
    public float scaleUpDuration = 0.3f;
    public float scaleCardFactor = 2f;

    Image cardImage;

    /// <summary>
    /// Adds a CanvasGroup when the prefab has none, and caches the Image that Freeze and Unfreeze
    /// recolour.
    /// </summary>
    void Awake()
    {
        cg = GetComponent<CanvasGroup>();
        if (cg == null)
            cg = gameObject.AddComponent<CanvasGroup>();

        cardImage = GetComponent<Image>();
    }

    /// <summary>
    /// Kills tweens whose target is this transform or its CanvasGroup, so they do not go on
    /// updating a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        // Kill all DOTween animations attached to this GameObject
        DOTween.Kill(transform);

        var cg = GetComponent<CanvasGroup>();
        if (cg != null)
        {
            DOTween.Kill(cg);
        }

    }

    /// <summary>
    /// Polls for a digit key each frame; a focused TMP_InputField returns first so typing digits
    /// into a text field does not play a card.
    /// </summary>
    private void Update()
    {
        // Pas de raccourcis si un champ texte a le focus (recherche, search bar...)
        if (UnityEngine.EventSystems.EventSystem.current != null)
        {
            GameObject selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            if (selected != null && selected.GetComponent<TMPro.TMP_InputField>() != null)
                return;
        }

        // Shortcuts only work on a visible, face-up card that has an index.
        if (shortcutIndex < 0) return;
        if (state != VisualState.FaceUp) return;
        if (isOffscreen) return;

        int key = shortcutIndex;
        if (key < 1 || key > 9) return;

        // Unity's Alpha and Keypad digit codes are consecutive, so for index 3 this checks Alpha0
        // + 3 = Alpha3 and Keypad0 + 3 = Keypad3.
        if (Input.GetKeyDown((KeyCode)((int)KeyCode.Alpha0 + key)) ||
            Input.GetKeyDown((KeyCode)((int)KeyCode.Keypad0 + key)))
        {
            LeftClick();
        }
    }

    /// <summary>
    /// Card must be assigned first because both RefreshLocalizedTexts and SetIdleBorderColor read
    /// it; the card ends with the back colour and all details hidden, while state itself is left
    /// unchanged.
    /// </summary>
    public void Populate(CardBase card)
    {
        Card = card;
        GetComponent<Image>().color = Constants.COLOR_BACK_CARD;
        RefreshLocalizedTexts();
        IconReference.GetComponent<Image>().sprite = card.GetIcon();

        TextReference.SetActive(false);
        IconReference.SetActive(false);
        mainNode.SetActive(false);
        neighborNode.SetActive(false);
        SetIdleBorderColor();
    }

    public void RefreshUnityName()
    {
        transform.name = $"Card - {Card.GetBuildingData().buildingName} - {cardOfferTier}";
    }

    public void SetShortcutIndex(int index)
    {
        shortcutIndex = index;
        RefreshShortcutText();
    }

    /// <summary>
    /// Shows the digit only when the card is face up and has an index; with no shortcutText
    /// assigned it does nothing.
    /// </summary>
    void RefreshShortcutText()
    {
        if (shortcutText == null)
            return;

        bool shouldShow = state == VisualState.FaceUp && shortcutIndex >= 0;
        shortcutText.gameObject.SetActive(shouldShow);
        if (!shouldShow)
            return;

        shortcutText.text = $"{shortcutIndex}";
    }

    public void RefreshLocalizedTexts()
    {
        if (Card == null)
        {
            Debug.LogWarning("[CardUI] Card est null dans RefreshLocalizedTexts.");
            return;
        }

        if (TextReference == null)
        {
            Debug.LogWarning($"[CardUI] TextReference est null sur {gameObject.name}");
            return;
        }

        var tmp = TextReference.GetComponent<TextMeshProUGUI>();
        if (tmp == null)
        {
            Debug.LogWarning($"[CardUI] Aucun TextMeshProUGUI sur TextReference ({TextReference.name})");
            return;
        }

        // Card.GetName() is the key into the "cards" string table, so the text changes with the
        // active locale whenever this is called again.
        tmp.text = LocalizationSettings.StringDatabase.GetLocalizedString("cards", Card.GetName());
    }

    void SetIdleBorderColor()
    {
        if (FrameReference == null)
            return;

        FrameReference.enabled = true;
        FrameReference.color = GetIdleBorderColor();
    }

    /// <summary>
    /// House cards use the single house colour; other cards take the rarity of their first output
    /// resource, e.g. ResourceLevel 2 gives FrameRarityColors entry 1. Missing card, singleton,
    /// building data or outputs all fall back to white.
    /// </summary>
    public Color GetIdleBorderColor()
    {
        if (Card == null)
            return Color.white;

        FrameRarityColors frc = FrameRarityColors.Instance;
        if (frc == null)
            return Color.white;

        if (Card.cardType == CardBase.CardType.BuildingHouse)
            return frc.GetHouseColor();

        BuildingData bd = Card.GetBuildingData();
        if (bd != null && bd.outputResources != null && bd.outputResources.Length > 0)
        {
            int level = bd.outputResources[0].ResourceLevel;
            return frc.GetRarityColor(level);
        }

        return Color.white;
    }

    // Display front side of the card
    [ContextMenu("Show FaceUp")]
    public void ShowFaceUp()
    {
        ApplyState(VisualState.FaceUp);
    }
    [ContextMenu("Show FaceDown")]
    // Display back side of the card
    public void ShowFaceDown()
    {
        ApplyState(VisualState.FaceDown);
    }

    [ContextMenu("Show FaceDownSelectable")]
    // Display back side of the card
    public void ShowFaceDownSelectable()
    {
        ApplyState(VisualState.FaceDownSelectable);
    }

    // Centralised visual application method
    void ApplyState(VisualState newState)
    {
        // State is stored before any visuals change, so RefreshShortcutText below already sees the
        // new value.
        state = newState;

        // Reset all intermediate visuals
        TextReference.SetActive(false);
        IconReference.SetActive(false);
        mainNode.SetActive(false);
        neighborNode.SetActive(false);
        // Every detail is switched off and the border reset first, so each case below only turns
        // on what it needs.
        SetIdleBorderColor();
        RefreshShortcutText();

        switch (state)
        {
            case VisualState.FaceUp:
                transform.rotation = Quaternion.Euler(Vector3.zero);
                GetComponent<Image>().color = Card.GetBackgroundColor();

                TextReference.SetActive(true);
                IconReference.SetActive(true);
                RefreshShortcutText();
                BuildingData bdFaceUp = Card.GetBuildingData();

                if (bdFaceUp is not null)
                {
                    mainNode.SetActive(true);
                    // A building allowed on exactly one tile type shows that type's sprite; any
                    // other count shows the TileType.All sprite.
                    if (bdFaceUp.CountAllowedTileTypes() == 1)
                        mainNode.GetComponent<Image>().sprite = TileDatabase.Instance.tilesSprites[bdFaceUp.allowedTileTypes];
                    else
                        mainNode.GetComponent<Image>().sprite = TileDatabase.Instance.tilesSprites[TileType.All];

                    // The neighbour icon appears only when exactly one neighbour tile type is
                    // required; with none or several it stays hidden.
                    if (bdFaceUp.CountRequiredNeighborTileType() == 1)
                    {
                        neighborNode.SetActive(true);
                        neighborNode.GetComponent<Image>().sprite = TileDatabase.Instance.tilesSprites[bdFaceUp.requiredNeighborTileType];
                    }

                    SetIdleBorderColor();
                }

                break;

            case VisualState.FaceDown:
                GetComponent<Image>().color = Constants.COLOR_BACK_CARD;
                FrameReference.enabled = false;
                break;

            // Looks identical to FaceDown; the difference is only in OnPointerEnter, which scales
            // this state on hover.
            case VisualState.FaceDownSelectable:
                GetComponent<Image>().color = Constants.COLOR_BACK_CARD;
                FrameReference.enabled = false;
                break;
        }
    }

    /// <summary>
    /// Keeps the current X and Z and only restores Y to originalY.
    /// </summary>
    public void ResetYPosition()
    {
        transform.position = new Vector3(transform.position.x, originalY, transform.position.z);
    }

    // IPointerClickHandler
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            LeftClick();
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            RightClick();
        }
    }

    // Display selected card at the center of the screen
    public void LeftClick()
    {
        // LE JOUEUR A FAIT L'UNE DE SES ACTIONS => LA CARTE DISPARAIT DE SA CAROUSELLE
        if (GameManager.Instance.gameState == GameState.Idle && TurnManager.Instance.BuildingConstructedThisTurn && isCarouselCard)
        {
            // In Idle, once a building was constructed this turn, a carousel card only shows its
            // details, a tooltip and the end-turn button instead of being selected.
            CardDetails.Instance.Generate(Card);
            SimpleTooltipManager.Instance.ShowTooltip("already_card_played");

            TurnManager.Instance.SetEndTurnButtonActive(true);

            return;
        }

        Debug.Log("LeftClick");

        // ViewDeck and MerchantUI only show details; Idle starts the selection; any other state
        // ignores the click.
        switch (GameManager.Instance.gameState)
        {
            case GameState.ViewDeck:
                LeftClick_HandleViewDeck(); break;
            case GameState.MerchantUI:
                LeftClick_HandleViewDeck(); break;
            case GameState.Idle:
                StartCoroutine(LeftCLick_HandleIdle()); break;
            default: break;
        }
    }

    // IPointerEnterHandler
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover reacts only in Idle, ChoiceCardUI and BeginYearUI; a FaceDown card never reacts.
        if (GameManager.Instance.gameState != GameState.Idle && GameManager.Instance.gameState != GameState.ChoiceCardUI && GameManager.Instance.gameState != GameState.BeginYearUI)
            return;

        switch (state)
        {
            case VisualState.FaceUp:
                transform.DOScale(1.08f, 0.1f).SetEase(Ease.OutSine);
                Hover();
                break;
            // A face-down selectable card grows to 1.08 but gives no details, so its content stays
            // hidden.
            case VisualState.FaceDownSelectable:
                transform.DOScale(1.08f, 0.1f).SetEase(Ease.OutSine);
                break;
        }


    }

    // IPointerExitHandler
    public void OnPointerExit(PointerEventData eventData)
    {
        if (GameManager.Instance.gameState != GameState.Idle && GameManager.Instance.gameState != GameState.ChoiceCardUI && GameManager.Instance.gameState != GameState.BeginYearUI)
            return;
        // DOKill stops the running enlarge tween before shrinking back to 1; it also stops any
        // other tween targeting this transform, such as a running move.
        transform.DOKill();
        transform.DOScale(1f, 0.1f).SetEase(Ease.OutSine);
    }

    public void Hover()
    {
        // Shows details in four states and nothing in EndYearUI, but OnCardHovered is raised in
        // every case.
        switch (GameManager.Instance.gameState)
        {
            case GameState.Idle:
                CardDetails.Instance.Generate(Card);
                break;
            case GameState.MerchantUI:
                CardDetails.Instance.Generate(Card);
                break;
            case GameState.ChoiceCardUI:
                CardDetails.Instance.Generate(Card);
                break;
            case GameState.BeginYearUI:
                CardDetails.Instance.Generate(Card);
                break;
            case GameState.EndYearUI:
                break;
        }

        OnCardHovered?.Invoke();
    }

    /// <summary>
    /// StartCoroutine runs this body at once up to yield break, so selection happens on the click
    /// frame.
    /// </summary>
    public IEnumerator LeftCLick_HandleIdle()
    {
        Debug.Log("LeftCLick_HandleIdle");

        switch (Card.cardType)
        {
            case CardBase.CardType.BuildingResource:
                CardBuildingResource cardRes = Card as CardBuildingResource;
                // MapClickHandler keeps this card as the selected one, so a later map click can
                // build from it.
                MapClickHandler.Instance.cardSelected = this;
                CarouselManager.Instance.SelectBuildingToBuild(cardRes.GetBuildingData());
                CardDetails.Instance.Generate(cardRes);
                break;
            case CardBase.CardType.BuildingHouse:
                CardBuildingHouse cardHouse = Card as CardBuildingHouse;
                MapClickHandler.Instance.cardSelected = this;
                CarouselManager.Instance.SelectBuildingToBuild(cardHouse.GetBuildingData());
                CardDetails.Instance.Generate(cardHouse);
                break;
        }

        yield break;
    }

    /// <summary>
    /// Shows details only, without selecting anything for construction.
    /// </summary>
    public void LeftClick_HandleViewDeck()
    {
        switch (Card.cardType)
        {
            case CardBase.CardType.BuildingResource:
                CardBuildingResource cardRes = Card as CardBuildingResource;
                CardDetails.Instance.Generate(cardRes);
                break;
            case CardBase.CardType.BuildingHouse:
                CardBuildingHouse cardHouse = Card as CardBuildingHouse;
                CardDetails.Instance.Generate(cardHouse);
                break;
        }
    }

    /// <summary>
    /// Right click toggles freeze only for carousel cards in Idle; CarouselManager handles the
    /// exclusive toggle.
    /// </summary>
    public void RightClick()
    {
        if (isCarouselCard && GameManager.Instance.gameState == GameState.Idle)
        {
            if (!IsFreezeAllowed())
            {
                SimpleTooltipManager.Instance.ShowTooltip("freeze_disabled");
                return;
            }
            if (CarouselManager.Instance != null)
                CarouselManager.Instance.ToggleFreezeExclusive(this);
            return;
        }
    }

    /// <summary>
    /// Lifts the card 30 units and tints it; e.g. at Y 100 the first call records 100 and moves to
    /// 130, and Unfreeze returns to 100.
    /// </summary>
    public void Freeze()
    {
        if (Card == null)
            return;

        if (!originalYInitialized)
        {
            originalY = transform.position.y;
            originalYInitialized = true;
        }

        Card.cardState = CardBase.CardState.frozen;
        cardImage.color = Constants.FREEZE_BG_COLOR;
        transform.position = new Vector3(transform.position.x, transform.position.y + 30, transform.position.z);
    }

    public void Unfreeze()
    {
        if (Card == null)
            return;
        // Only a face-up card can be unfrozen; otherwise both colour and Card.cardState stay
        // frozen.
        if (state != VisualState.FaceUp)
            return;

        cardImage.color = Card.GetBackgroundColor();
        Card.cardState = CardBase.CardState.idle;
        ResetYPosition();
    }

    /// <summary>
    /// Phase one moves to scaleUpPosition while scaling to scaleCardFactor and rotating to zero;
    /// the phase lasts its longest tween, 0.5 s by default. After a 0.3 s hold, phase two moves to
    /// handArea and scales back to 1.
    /// </summary>
    public void DrawCardAnimation(Vector3 scaleUpPosition, Vector3 handArea)
    {
        Sequence seq = DOTween.Sequence();
        // Set before the tween starts, so ResetYPosition targets the hand row even mid-animation.
        originalY = handArea.y;

        // Phase 1 scale + position + rotation
        seq.Append(transform.DOMove(scaleUpPosition, moveDuration).SetEase(Ease.OutCubic));
        seq.Join(transform.DOScale(scaleCardFactor, scaleUpDuration).SetEase(Ease.InOutSine));
        seq.Join(transform.DORotate(new Vector3(0f, 0f, 0f), 0.5f, RotateMode.Fast)
        .SetEase(Ease.InOutSine)
        .OnUpdate(() =>
        {
            // Once the Y angle drops below 45 degrees the card turns face up, and this runs again
            // on each later rotation update.
            if (transform.eulerAngles.y < 45)
            {
                ShowFaceUp();
            }
        }));
        seq.AppendInterval(0.3f);

        // Phase 2 move + scale
        seq.Append(transform.DOMove(handArea, 0.5f).SetEase(Ease.InOutQuad));
        seq.Join(transform.DOScale(1f, scaleUpDuration).SetEase(Ease.InOutSine));

    }

    /// <summary>
    /// Rotates to 90 degrees on Y, where the card is edge-on, swaps the face there, then rotates
    /// back; with the default 0.5 s each half lasts 0.25 s.
    /// </summary>
    public IEnumerator AnimationFlip(bool flipToFaceUp, float duration = 0.5f)
    {
        float half = duration * 0.5f;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        // Phase 1 : rotation vers 90°
        yield return transform
            .DOLocalRotate(new Vector3(0, 90, 0), half, RotateMode.Fast)
            .SetEase(Ease.InOutSine)
            .WaitForCompletion();

        // The face changes at the halfway point, so the swap is hidden by the edge-on angle.
        if (flipToFaceUp)
            ShowFaceUp();
        else
            ShowFaceDown();

        // Phase 2 : rotation retour 0°
        yield return transform
            .DOLocalRotate(Vector3.zero, half, RotateMode.Fast)
            .SetEase(Ease.InOutSine)
            .WaitForCompletion();
    }

    /// <summary>
    /// Moves to pointB and scales to 1 together, without changing originalY.
    /// </summary>
    public void AddACardDirectToHandAnimation(Vector3 pointB)
    {
        Sequence seq = DOTween.Sequence();

        // Phase 1 scale + position
        seq.Append(transform.DOMove(pointB, moveDuration).SetEase(Ease.OutCubic));
        seq.Join(transform.DOScale(1f, scaleUpDuration).SetEase(Ease.InOutSine));
    }

    /// <summary>
    /// Move and scale run together, then the fade is appended after them; with the defaults it
    /// finishes after 0.35 + 0.2 = 0.55 s. The card is left invisible and not destroyed.
    /// </summary>
    public IEnumerator AnimateFlyToAndFade(Transform target, float moveDur = 0.35f, float scaleAtEnd = 1.2f, float fadeDur = 0.2f)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null) cg = gameObject.AddComponent<CanvasGroup>();
        // Alpha is reset first so a card that faded before starts visible again.
        cg.alpha = 1f;

        Sequence seq = DOTween.Sequence();
        seq.Join(transform.DOMove(target.position, moveDur).SetEase(Ease.OutCubic));
        seq.Join(transform.DOScale(scaleAtEnd, moveDur).SetEase(Ease.OutSine));
        seq.Append(cg.DOFade(0f, fadeDur));

        yield return seq.WaitForCompletion();
    }

    public void Move(Vector3 pointB)
    {
        transform.DOMove(pointB, moveDuration).SetEase(Ease.OutCubic);
        // originalY takes the target Y at once, not when the tween ends.
        originalY = pointB.y;
    }

    /// <summary>
    /// Slides the card down by 60% of Screen.height, e.g. 648 for a height of 1080.
    /// </summary>
    public IEnumerator PlayDisappearAnimation(float moveDuration = 0.8f)
    {
        Vector3 currentPosition = transform.position;

        // Get screen height (e.g., 1080 pixels)
        float screenHeight = Screen.height;

        // Calculate new position: 60% of screen height below Y
        float moveDownDistance = screenHeight * 0.6f;
        Vector3 targetPosition = currentPosition + Vector3.down * moveDownDistance;

        Sequence seq = DOTween.Sequence();
        // Animer vers le bas avec easing
        seq.Join(transform.DOMove(targetPosition, moveDuration).SetEase(Ease.InOutQuad));

        // Marked offscreen immediately rather than after the move, so its shortcut key stops
        // working right away.
        MarkAsOffscreen();

        // Attendre la fin de la séquence
        yield return seq.WaitForCompletion();
    }

    public void PlayFromCarousel()
    {
        if (Card == null)
            return;

        // Track analytics
        var resCard = Card as CardBuildingResource;
        // Only resource cards are tracked; for a house card the cast gives null and only the
        // animation runs.
        if (resCard != null)
        {
            GameAnalyticsManager.Instance.TrackCardChosen(resCard.buildingData.buildingName, "carousel");
        }

        StartCoroutine(PlayDisappearAnimation(0.8f));
    }

    public IEnumerator Flip()
    {
        // Any state other than FaceUp, including FaceDownSelectable, flips to face up; FaceUp
        // flips to FaceDown.
        bool flipToUp = state != VisualState.FaceUp;
        yield return AnimationFlip(flipToUp);
    }

    public void MarkAsOffscreen()
    {
        isOffscreen = true;
    }

    public void MarkAsOnscreen()
    {
        isOffscreen = false;
    }

    /// <summary>
    /// Freezing is allowed when there is no ArtifactManager or no context, and blocked only when
    /// the context sets cannotFreezeCards.
    /// </summary>
    bool IsFreezeAllowed()
    {
        if (ArtifactManager.Instance == null) return true;
        ArtifactContext ctx = ArtifactManager.Instance.BuildContext();
        return ctx == null || !ctx.cannotFreezeCards;
    }
}
