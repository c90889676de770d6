/*
 * Manages two rows of card UIs, a carousel of offered building cards and a row of house cards.
 * Each card is instantiated from a prefab at the deck position and animated to a slot centred on
 * its area. Offers come from GetNewCarouselOffer, which first drains queued tutorial offers and
 * otherwise asks CardOfferPicker for a tier list that depends on whether the first offer has been
 * made. Draw coroutines wait one second per card. A reroll swaps non-frozen cards in place with
 * staggered tweens, so freezing a card through ToggleFreezeExclusive keeps it out of the next
 * reroll.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class CarouselManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. A later duplicate destroys itself, so this keeps the first instance.
    /// </summary>
    public static CarouselManager Instance;
    
    [Header("Areas")]
    public Transform carouseldArea;
    /// <summary>
    /// World point where a newly drawn card's draw animation starts.
    /// </summary>
    public Transform drawHighlight;
    /// <summary>
    /// New card UIs are placed here first, before they move to their slot.
    /// </summary>
    public Transform deckArea;
    
    [Header("House")]
    [SerializeField] private Transform houseArea;
    
    
    [Header("Preview")]
    public GameObject mousePreviewBuilding;

    public GameObject cardUIPrefab;

    
    [Header("Carousel config")]
    [SerializeField] private int carouselSize = 4;
    [SerializeField] private int maxFrozenCards = 1;
    /// <summary>
    /// Base gap between carousel slots, multiplied by the canvas scale factor before use.
    /// </summary>
    [SerializeField] private float spacingHandCards = 160;
    [SerializeField] private float spacingHandHouseCards = 18;

    
    /// <summary>
    /// List order is slot order: element i is placed at startX + i * spacing and gets shortcut i +
    /// 1.
    /// </summary>
    [SerializeField] public List<CardUI> carouselCards = new List<CardUI>();
    /// <summary>
    /// Element i gets shortcut 5 + i and is laid out centred on houseArea.
    /// </summary>
    [SerializeField] public List<CardUI> housesCards = new List<CardUI>();
    
    [Header("Offer Picker (scoring)")]
    [SerializeField] private bool initialOfferDone = false;

    /// <summary>
    /// Each entry is one offer's building names, consumed first-in first-out by
    /// GetNewCarouselOffer.
    /// </summary>
    private readonly Queue<string[]> _tutorialQueue = new Queue<string[]>();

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
    /// Draws TurnManager's house card, then yields one second so a caller that waits on this
    /// coroutine also waits for the animation. A null house card logs an error and ends at once.
    /// </summary>
    public IEnumerator DrawHouseWithWaitingTime()
    {
        var houseCard = TurnManager.Instance.houseCard;
        if (houseCard == null)
        {
            Debug.LogError("[CarouselManager] TurnManager.Instance.houseCard est NULL, impossible de draw la house.");
            yield break;
        }

        DrawHouse(houseCard);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Draws the cards in array order with one second between draws, so animations do not overlap.
    /// </summary>
    public IEnumerator DrawCardsWithWaitingTime(CardBase[] cards)
    {
        foreach (var c in cards)
        {
            DrawCardToCarousel(c);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Destroyed entries are pruned first so they do not take a slot. Three houses at spacing 18
    /// and scale 1 give totalWidth 36 and startX -18, so x = -18, 0, 18 around houseArea.
    /// </summary>
    private void DrawHouse(CardBase card)
    {
        housesCards.RemoveAll(c => c == null);

        var newCardUI = Instantiate(cardUIPrefab, houseArea.transform).GetComponent<CardUI>();
        newCardUI.transform.position = deckArea.position;
        newCardUI.Populate(card);
        newCardUI.isCarouselCard = false;
        housesCards.Add(newCardUI);

        RefreshHouseShortcuts();

        float spacing = GetScaledCardSpacing(spacingHandHouseCards);
        float totalWidth = (housesCards.Count - 1) * spacing;
        float startX = -totalWidth / 2f;

        for (int i = 0; i < housesCards.Count; i++)
        {
            Vector3 targetWorldPos = houseArea.position + new Vector3(startX + i * spacing, 0f, 0f);

            // Only the card just added plays the draw animation from drawHighlight. Earlier cards
            // slide to their new, tighter slots.
            if (i == housesCards.Count - 1)
            {
                housesCards[i].DrawCardAnimation(drawHighlight.transform.position, targetWorldPos);
            }
            else
            {
                housesCards[i].Move(targetWorldPos);
            }
        }
    }

    /// <summary>
    /// Appends without pruning destroyed entries, so every list element counts when slots are laid
    /// out. Analytics record the offer only for CardBuildingResource cards.
    /// </summary>
    public void DrawCardToCarousel(CardBase card)
    {
        var newCardUI = Instantiate(cardUIPrefab, carouseldArea.transform).GetComponent<CardUI>();
        
        newCardUI.transform.position = deckArea.position;
        newCardUI.Populate(card);
        newCardUI.isCarouselCard = true;

        if (card is CardBuildingResource cb)
        {
            GameAnalyticsManager.Instance.TrackCardOffered(cb.buildingData.buildingName, "carousel_draw");
        }
        
        carouselCards.Add(newCardUI);

        RefreshCarouselShortcuts();
        
        float spacing = GetScaledCardSpacing(spacingHandCards);
        
        // With four cards at spacing 160, totalWidth is 480 and startX is -240, so slots fall at
        // -240, -80, 80 and 240.
        float totalWidth = (carouselCards.Count - 1) * spacing;
        float startX = -totalWidth / 2;

        for (int i = 0; i < carouselCards.Count; i++)
        {
            var newWorldPos = carouseldArea.position + new Vector3(startX + (i * spacing), 0, 0);
            if (i == carouselCards.Count - 1)
            {
                carouselCards[i].DrawCardAnimation(drawHighlight.transform.position, newWorldPos);
            }
            else
            {
                carouselCards[i].Move(newWorldPos);
            }
        }
    }

    
    /// <summary>
    /// Returns the base spacing times the main canvas scaleFactor, or the unscaled value when
    /// CanvasManager or its canvas is missing. For example, 160 at scale 1.5 gives 240.
    /// </summary>
    private float GetScaledCardSpacing(float baseSpacing)
    {
        Canvas canvas = CanvasManager.Instance != null ? CanvasManager.Instance.MainCanvas : null;
        if (canvas == null)
        {
            return baseSpacing;
        }

        return baseSpacing * canvas.scaleFactor;
    }

    /// <summary>
    /// Recomputes both rows with plain moves and no draw animation, using the current scale factor,
    /// so calling it after the canvas scale changes re-spaces the cards.
    /// </summary>
    public void RepositionAllCards()
    {
        float spacing = GetScaledCardSpacing(spacingHandCards);
        float totalWidth = (carouselCards.Count - 1) * spacing;
        float startX = -totalWidth / 2;

        for (int i = 0; i < carouselCards.Count; i++)
        {
            var newWorldPos = carouseldArea.position + new Vector3(startX + (i * spacing), 0, 0);
            carouselCards[i].Move(newWorldPos);
        }

        float houseSpacing = GetScaledCardSpacing(spacingHandHouseCards);
        float housesTotalWidth = (housesCards.Count - 1) * houseSpacing;
        float housesStartX = -housesTotalWidth / 2;

        for (int i = 0; i < housesCards.Count; i++)
        {
            var newWorldPos = houseArea.position + new Vector3(housesStartX + (i * houseSpacing), 0, 0);
            housesCards[i].Move(newWorldPos);
        }
    }

    /// <summary>
    /// Only cards in carouselCards can be toggled. Off-screen cards are skipped by the unfreeze
    /// loop, so they keep whatever freeze state they had.
    /// </summary>
    public void ToggleFreezeExclusive(CardUI clickedCard)
    {
        if (clickedCard == null) return;

        // Sélection exclusive : uniquement parmi le carousel "du dessus"
        if (!carouselCards.Contains(clickedCard)) return;

        // Read before the loop because the loop also unfreezes the clicked card. Checking
        // afterwards would always see it unfrozen and never toggle it off.
        bool wasFrozen = clickedCard.Card != null && clickedCard.Card.cardState == CardBase.CardState.frozen;

        // 1) Unfreeze tous les autres (sur le carousel du dessus)
        foreach (var card in carouselCards)
        {
            if (card.isOffscreen) continue;
            card.Unfreeze();
        }

        // 2) Si il n'était pas frozen, on le freeze (donc "sélection" exclusive)
        if (!wasFrozen)
        {
            clickedCard.Freeze();
        }

        // 3) Si c'était frozen, il restera unfreeze (toggle OFF)
    }

    
    /// <summary>
    /// Destroys and clears the current carousel, then draws a fresh offer one card per second. An
    /// empty offer logs a warning and leaves the carousel empty.
    /// </summary>
    public IEnumerator DrawInitialOffer()
    {
        if (TurnManager.Instance == null)
        {
            Debug.LogError("[Carousel] TurnManager.Instance is null.");
            yield break;
        }
        
        foreach (var c in carouselCards)
        {
            if (c == null) continue;
            Destroy(c.gameObject); 
        }
        carouselCards.Clear();
        
        int size = carouselSize;
        if (TurnManager.Instance.nextRewardHasOneLessCard)
        {
            // Clamped at zero: 4 becomes 3, and 0 stays 0 instead of going negative.
            size = Mathf.Max(0, size - 1);
        }
        
        var offer = GetNewCarouselOffer(size);
        if (offer == null || offer.Count == 0)
        {
            Debug.LogWarning("[Carousel] DrawInitialOffer: offer empty.");
            yield break;
        }
        
        for (int i = 0; i < offer.Count; i++)
        {
            var picked = offer[i];
            // Entries without data are skipped with no delay, so fewer cards than offered may
            // appear.
            if (picked.data == null) continue;

            var card = ScriptableObject.CreateInstance<CardBuildingResource>();
            card.Init(picked.data);
            card.cardState = CardBase.CardState.idle;

            DrawCardToCarousel(card);

            // DrawCardToCarousel appends, so the card just drawn is the last list element.
            var ui = carouselCards.LastOrDefault();
            if (ui != null)
                ui.cardOfferTier = picked.tier;
            ui.RefreshUnityName();

            yield return new WaitForSeconds(1f);
        }
    }

    // ──────────────────────────────────────────────────
    // TUTORIAL — scripted offers
    // ──────────────────────────────────────────────────
    /// <summary>
    /// Preload a sequence of offers (one per offer drawn). Each entry is an array
    /// of building names (matching BuildingData.buildingName) that will be
    /// drawn in order, then discarded from the queue. When the queue is empty
    /// GetNewCarouselOffer falls back to the normal OfferPicker.
    /// </summary>
    public void SetTutorialOffers(string[][] turns)
    {
        // Clearing first means a new script replaces any leftover entries instead of adding to
        // them.
        _tutorialQueue.Clear();
        foreach (var t in turns) _tutorialQueue.Enqueue(t);
    }

    /// <summary>
    /// Maps each name to the first database building with that buildingName. Unknown names are
    /// dropped, repeated names give repeated cards, and every card is Playable.
    /// </summary>
    private List<CardOfferPicker.OfferCard> BuildScriptedOffer(string[] buildingNames)
    {
        return buildingNames
            .Select(name => BuildingDatabase.Instance.buildings
                .FirstOrDefault(b => b != null && b.buildingName == name))
            .Where(b => b != null)
            .Select(b => new CardOfferPicker.OfferCard { data = b, tier = CardOfferTier.Playable })
            .ToList();
    }

    /// <summary>
    /// Returns an empty list, never null, when the picker or map is missing, and callers treat that
    /// as nothing to draw. A scripted offer ignores count, so the entry's length sets the number of
    /// cards.
    /// </summary>
    private List<CardOfferPicker.OfferCard> GetNewCarouselOffer(int count)
    {
        // Tutorial scripted offer — bypass the picker entirely.
        if (_tutorialQueue.Count > 0)
            return BuildScriptedOffer(_tutorialQueue.Dequeue());
        if (CardOfferPicker.Instance == null)
        {
            Debug.LogError("[Carousel] offerPicker is NULL.");
            return new List<CardOfferPicker.OfferCard>();
        }

        if (MapManager.Instance == null || MapManager.Instance.graph == null)
        {
            Debug.LogError("[Carousel] Map not ready.");
            return new List<CardOfferPicker.OfferCard>();
        }
        
        List<CardOfferTier> tiers;

        // The very first picker offer is made entirely of Playable cards.
        if (!initialOfferDone)
        {
            initialOfferDone = true;
            tiers = Enumerable.Repeat(CardOfferTier.Playable, count).ToList();
            return CardOfferPicker.Instance.GenerateOfferWithTiers(count, tiers);
        }

        // Later offers use Good, Playable, Rng, Rng, cut to count and then padded with Rng. Count
        // 2 gives Good, Playable; count 6 gives Good, Playable and four Rng.
        tiers = new List<CardOfferTier>
        {
            CardOfferTier.Good,
            CardOfferTier.Playable,
            CardOfferTier.Rng,
            CardOfferTier.Rng
        }.Take(count).ToList();

        while (tiers.Count < count) tiers.Add(CardOfferTier.Rng);
        
        return CardOfferPicker.Instance.GenerateOfferWithTiers(count, tiers);

    }
    
    /// <summary>
    /// Replaces every non-frozen carousel card that has a Card with a new offer. Off-screen cards
    /// are included only when includePlayedSlots is true. If the offer is shorter than the target
    /// list, the extra targets stay unchanged.
    /// </summary>
    public IEnumerator RerollNonFrozenCardsInPlace(bool includePlayedSlots = false)
    {
        var targets = new List<CardUI>();

        carouselCards.RemoveAll(c => c == null);

        foreach (var ui in carouselCards)
        {
            if (ui == null) continue;
            if (ui.Card == null) continue;
            if (ui.Card.cardState == CardBase.CardState.frozen) continue;

            if (!includePlayedSlots && ui.isOffscreen) continue;

            targets.Add(ui);
        }

        targets = targets.OrderBy(ui => carouselCards.IndexOf(ui)).ToList();
        if (targets.Count == 0) yield break;

        float downDuration = 0.7f;
        float upDuration   = 0.7f;
        float stagger      = 0.08f;

        float spacing = GetScaledCardSpacing(spacingHandCards);
        // Slots are computed from the whole carousel, not just the targets, so each rerolled card
        // returns to its own position.
        float totalWidth = (carouselCards.Count - 1) * spacing;
        float startX = -totalWidth / 2f;

        var originalPositions = new Dictionary<CardUI, Vector3>();
        for (int i = 0; i < carouselCards.Count; i++)
        {
            var ui = carouselCards[i];
            if (ui == null) continue;

            Vector3 worldPos = carouseldArea.position + new Vector3(startX + i * spacing, 0f, 0f);
            originalPositions[ui] = worldPos;
        }
        
        var nextCards = GetNewCarouselOffer(targets.Count);
        if (nextCards == null || nextCards.Count == 0) yield break;

        int n = Mathf.Min(targets.Count, nextCards.Count);

        for (int i = 0; i < n; i++)
        {
            // ui, picked and data are declared inside the loop, so each callback captures this
            // iteration's card and not the last one.
            var ui = targets[i];
            var picked = nextCards[i];
            BuildingData data = picked.data;
            if (data == null) continue;

            if (!originalPositions.TryGetValue(ui, out Vector3 originalWorldPos))
                continue;

            // On a 1080-pixel-high screen this is 648 units below the slot.
            float downDistance = Screen.height * 0.6f;
            Vector3 belowWorldPos = originalWorldPos + Vector3.down * downDistance;

            ui.isCarouselCard = true;

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(i * stagger);

            // Off-screen slots wait the same time instead of sliding down, so their swap happens
            // at the same point in the timeline.
            if (!ui.isOffscreen)
            {
                seq.Append(
                    ui.transform.DOMove(belowWorldPos, downDuration)
                        .SetEase(Ease.InOutQuad)
                        .OnComplete(() => ui.MarkAsOffscreen())
                );
            }
            else
            {
                seq.AppendInterval(downDuration);
            }

            // Runs while the card is down and out of view. It gives the UI a fresh
            // CardBuildingResource in the idle state, then shows it face up.
            seq.AppendCallback(() =>
            {
                var newResource = ScriptableObject.CreateInstance<CardBuildingResource>();
                newResource.Init(data);
                newResource.cardState = CardBase.CardState.idle;

                ui.Populate(newResource);
                ui.cardOfferTier = picked.tier;
                ui.RefreshUnityName();
                GameAnalyticsManager.Instance.TrackCardOffered(data.buildingName, "carousel_reroll");
                ui.ShowFaceUp();
            });

            seq.AppendInterval(0.1f);

            seq.Append(
                ui.transform.DOMove(originalWorldPos, upDuration)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() => ui.MarkAsOnscreen())
            );
        }

        // Waits for the last card's sequence to end. For n = 3 that is 0.16 + 0.7 + 0.1 + 0.7 =
        // 1.66 s, plus a 0.1 s margin.
        float totalDuration = (n - 1) * stagger + downDuration + 0.1f + upDuration;
        yield return new WaitForSeconds(totalDuration + 0.1f);
    }

    
    /// <summary>
    /// True when no carousel card is frozen, including when the list is empty.
    /// </summary>
    public bool NoCardsMarkedForFrozen()
    {
        return carouselCards.All(c => c.Card.cardState != CardBase.CardState.frozen);
    }

    /// <summary>
    /// Weighted roll with negative weights clamped to zero. With best 2, neutral 1 and wild 1,
    /// total is 4: r &lt; 2 gives Good (50%), r in [2, 3) gives Playable (25%), and the rest gives
    /// Rng. If all weights are zero, Playable is returned.
    /// </summary>
    private CardOfferTier RollCardOfferTierFromWeights(CardOfferPicker.TierWeights w)
    {
        float bestW    = Mathf.Max(0f, w.best);
        float neutralW = Mathf.Max(0f, w.neutral);
        float wildW    = Mathf.Max(0f, w.wild);

        float total = bestW + neutralW + wildW;
        if (total <= 0.0001f)
            return CardOfferTier.Playable; // fallback si tout est à 0 (ne devrait pas arriver)

        float r = UnityEngine.Random.value * total;

        if (r < bestW) return CardOfferTier.Good;
        r -= bestW;

        if (r < neutralW) return CardOfferTier.Playable;
        return CardOfferTier.Rng;
    }

    private void RefreshHouseShortcuts()
    {
        // Houses number from 5 upward. Null entries still use up an index, so later shortcuts stay
        // aligned with list positions.
        int startIndex = 5;

        for (int i = 0; i < housesCards.Count; i++)
        {
            var ui = housesCards[i];
            if (ui == null) continue;

            ui.SetShortcutIndex(startIndex + i);
        }
    }
    
    private void RefreshCarouselShortcuts()
    {
        // Carousel shortcuts start at 1, so with four carousel cards the keys 1–4 stay separate
        // from the house keys starting at 5.
        int startIndex = 1;

        for (int i = 0; i < carouselCards.Count; i++)
        {
            var ui = carouselCards[i];
            if (ui == null) continue;

            ui.SetShortcutIndex(startIndex + i);
        }
    }
    
    /// <summary>
    /// Unlike ToggleFreezeExclusive, this also unfreezes off-screen cards.
    /// </summary>
    public void UnfreezeAllCarouselCards()
    {
        foreach (var ui in carouselCards)
        {
            if (ui == null) continue;
            if (ui.Card == null) continue;

            if (ui.Card.cardState == CardBase.CardState.frozen)
            {
                ui.Unfreeze();
            }
        }
    }

    /// <summary>
    /// Converts the mouse position to world space through the main camera and sets z to 0 so the
    /// preview sits on the 2D plane. It then shows the building icon and asks MapManager to
    /// highlight valid spots.
    /// </summary>
    public void SelectBuildingToBuild(BuildingData buildingData)
    {
        Vector3 mousePosition = Input.mousePosition;
        Vector3 worldMousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        worldMousePosition.z = 0f;

        mousePreviewBuilding.transform.position = worldMousePosition;
        mousePreviewBuilding.SetActive(true);
        mousePreviewBuilding.GetComponent<SpriteRenderer>().sprite = buildingData.buildingIcon;
        
        MapManager.Instance.HighlightPossibleBuildingLocation(buildingData);
    }
}
