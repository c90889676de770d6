/*
 * Runs the artifact reward screen. ShowAndWait clears the last selection and checks whether the
 * inventory is full. It builds the offered cards, plus a row of owned artifacts to discard when
 * full, then fades in and blocks the caller until choiceMade turns true. Clicking a card only
 * toggles a selection. Ok commits it: it first removes the discard pick when one is required, then
 * adds the new artifact, raises OnArtifactChosen and fades out. Skip ends the wait with no change,
 * while Minimize and Maximize only hide and show the panel. A tutorial list set through
 * SetTutorialArtifacts replaces the random draw once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ArtifactChoiceManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform NewArtifactContainer;
    [SerializeField] private Transform DestroyArtifactContainer;
    [SerializeField] private Transform DestroyArtifactTopText;
    [SerializeField] private TextMeshProUGUI NextArtifactRandomText;

    [SerializeField] private GameObject Panel;
    [SerializeField] private Button OKButton;
    [SerializeField] private Button SkipButton;

    private CanvasGroup panelCg;

    [Header("Prefab")]
    [SerializeField] private GameObject artifactUiChoiceDisplayPrefab;

    /// <summary>
    /// The next GenerateNewArtifactList call uses these, then nulls the array and resets the index
    /// to -1.
    /// </summary>
    private ArtifactId[] _tutorialArtifacts;
    private int _tutorialForcedIndex = -1;

    /// <summary>
    /// Only the card at forcedIndex, 0 by default, will be clickable. An index outside the list
    /// leaves every tutorial card unclickable.
    /// </summary>
    public void SetTutorialArtifacts(ArtifactId[] ids, int forcedIndex = 0)
    {
        _tutorialArtifacts = ids;
        _tutorialForcedIndex = forcedIndex;
    }

    private ArtifactUiChoiceDisplay selectedNewArtifact;
    private ArtifactUiChoiceDisplay selectedToDestroy;

    private bool choiceMade = false;
    /// <summary>
    /// Fixed once per ShowAndWait; decides whether the OK button and Ok also need a discard
    /// selection.
    /// </summary>
    private bool needToDestroyArtifact = false;

    public event System.Action OnArtifactChosen;

    public static ArtifactChoiceManager Instance { get; private set; }

    [SerializeField] private Button ReturnMinimizeButton;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        // On prépare le CanvasGroup si pas déjà fait
        panelCg = Panel.GetComponent<CanvasGroup>();
        if (panelCg == null)
            panelCg = Panel.AddComponent<CanvasGroup>();

        panelCg.alpha = 0f;
        panelCg.interactable = false;
        panelCg.blocksRaycasts = false;
    }

    /// <summary>
    /// A appeler depuis un MonoBehaviour pour afficher le panneau et attendre le choix de l'utilisateur
    /// </summary>
    public IEnumerator ShowAndWait()
    {
        // Clearing both selections and disabling OK first keeps a pick from an earlier showing
        // from being committed.
        ResetChoiceState();

        // The inventory counts as full once the owned count reaches the cap. With a cap of 12,
        // owning 12 shows the discard row and owning 11 does not.
        if (ArtifactManager.Instance.OwnedArtifacts.Count >= ArtifactManager.Instance.CurrentArtifactCap)
        {
            needToDestroyArtifact = true;
            GenerateDeleteArtifactList();
            
        }
        else
        {
            needToDestroyArtifact = false;
            DestroyArtifactContainer.gameObject.SetActive(false);
            DestroyArtifactTopText.gameObject.SetActive(false);
        }

        GenerateNewArtifactList();
        yield return FadeInPanel();

        // Choix automatique tant qu'il reste des tirages aléatoires
        if (ArtifactRuntimeManager.Instance != null && ArtifactRuntimeManager.Instance.RandomArtifactPicksRemaining > 0)
        {
            // While random picks remain, code selects a card after the fade-in. The offered cards
            // were built unclickable, so the player only confirms, plus picks a discard when the
            // inventory is full.
            AutoPickAsIfPlayerClicked();
            NextArtifactRandomText.transform.gameObject.SetActive(true);
        }
        else
        {
            NextArtifactRandomText.transform.gameObject.SetActive(false);
        }

        yield return new WaitUntil(() => choiceMade);
    }

    private void AutoPickAsIfPlayerClicked()
    {
        // Reads the cards already spawned under the offer container, inactive ones included, and
        // ignores any card marked for discard.
        var artifacts = NewArtifactContainer.GetComponentsInChildren<ArtifactUiChoiceDisplay>(true)
           .Where(c => c != null && !c.destroyArtifact)
           .ToList();

        if (artifacts.Count == 0) return;

        // GameRng chooses one card, which goes through the same path as a click. The random-pick
        // counter is consumed only when a card existed, because of the early return above.
        var pick = artifacts[GameRng.Next(artifacts.Count)];
        OnChoiceClicked(pick);

        ArtifactRuntimeManager.Instance.ConsumeRandomArtifactPick();
    }

    private void ResetChoiceState()
    {
        selectedNewArtifact = null;
        selectedToDestroy = null;
        choiceMade = false;
        if (OKButton != null) OKButton.interactable = false;
    }

    // --- Animations ---

    IEnumerator FadeInPanel()
    {
        Panel.SetActive(true);

        panelCg.interactable = false;
        panelCg.blocksRaycasts = false;

        panelCg.alpha = 0f;
        // Clicks stay blocked during the 0.5 s fade-in and are enabled only once it completes.
        yield return panelCg.DOFade(1f, 0.5f).SetEase(Ease.OutCubic).WaitForCompletion();

        // Appels interactifs
        panelCg.interactable = true;
        panelCg.blocksRaycasts = true;
    }

    IEnumerator FadeOutPanel()
    {
        // Empêcher les clics pendant l'animation de fermeture
        panelCg.interactable = false;
        panelCg.blocksRaycasts = false;

        yield return panelCg.DOFade(0f, 0.2f).SetEase(Ease.InCubic).WaitForCompletion();

        Panel.SetActive(false);
    }

    // --- Logique (votre code existant) ---
    public void GenerateNewArtifactList()
    {
        // Clears the previous cards. Unity destroys them at the end of the frame, after the new
        // ones are added.
        foreach (Transform child in NewArtifactContainer)
            Destroy(child.gameObject);

        if (_tutorialArtifacts != null && _tutorialArtifacts.Length > 0)
        {
            // Each tutorial id is looked up in the database, and ids with no match are dropped, so
            // the forced index refers to this filtered list.
            var picks = _tutorialArtifacts
                .Select(id => ArtifactsDatabase.Instance.artifacts.FirstOrDefault(a => a != null && a.id == id))
                .Where(a => a != null)
                .ToList();
            // Nulling the array makes the tutorial offer one-shot; later calls fall through to the
            // random draw.
            _tutorialArtifacts = null;

            for (int i = 0; i < picks.Count; i++)
            {
                var go = Instantiate(artifactUiChoiceDisplayPrefab, NewArtifactContainer);
                var ui = go.GetComponent<ArtifactUiChoiceDisplay>();
                ui.SetUp(picks[i]);
                ui.destroyArtifact = false;
                ui.clickable = (i == _tutorialForcedIndex);
                GameAnalyticsManager.Instance.TrackArtifactOffered(picks[i].id.ToString(), "reward");
            }

            // Skip stays disabled during the tutorial pick; Ok turns it back on.
            if (SkipButton != null) SkipButton.interactable = false;
            _tutorialForcedIndex = -1;
            return;
        }

        // 2) Nombre d'artifacts offerts: 4, ou 5 avec un choix bonus
        int newArtifactsCount = 4; 

        // A remaining bonus choice adds a fifth card and is spent here, every time a random list
        // is built.
        if (ArtifactRuntimeManager.Instance.BonusArtifactChoicesRemaining > 0)
        {
            newArtifactsCount++;
            ArtifactRuntimeManager.Instance.BonusArtifactChoicesRemaining--;
        }

        // 3) Tirage (toujours uniques dans CE choix)
        int year = TurnManager.Instance != null ? TurnManager.Instance.year : 1;

        // The drawn pool is filtered by year, shuffled with a random sort key and cut to 4 or 5
        // cards. A smaller pool gives fewer.
        var newPicks = ArtifactManager.Instance.DrawUnownedArtifacts(999)
            .Where(a => a != null && year >= a.minYear)
            .OrderBy(_ => GameRng.NextDouble())
            .Take(newArtifactsCount)
            .ToList();

        // 5) Spawn UI
        foreach (var art in newPicks)
        {
            var go = Instantiate(artifactUiChoiceDisplayPrefab, NewArtifactContainer);
            var ui = go.GetComponent<ArtifactUiChoiceDisplay>();
            ui.SetUp(art);
            ui.destroyArtifact = false;

            // Tirage aléatoire : on désactive le clic de sélection
            if (ArtifactRuntimeManager.Instance != null
                && ArtifactRuntimeManager.Instance.RandomArtifactPicksRemaining > 0)
            {
                // The counter is read before AutoPickAsIfPlayerClicked consumes it, so every card
                // of a random pick is unclickable.
                ui.clickable = false;
            }

            // Analytics : artifact offert
            GameAnalyticsManager.Instance.TrackArtifactOffered(art.id.ToString(), "reward");
        }
    }


    public void GenerateDeleteArtifactList()
    {
        // 1) on active les containers
        DestroyArtifactContainer.gameObject.SetActive(true);
        // Shows the discard row that ShowAndWait hides when the inventory is not full.
        DestroyArtifactTopText.gameObject.SetActive(true);


        // 2) Reset UI
        foreach (Transform child in DestroyArtifactContainer)
            Destroy(child.gameObject);

        // 3) instancie tout l’inventaire (selectionnable)
        foreach (var art in ArtifactManager.Instance.OwnedArtifacts.ToList())
        {
            // Every owned artifact becomes a discard card. ToList takes a copy of the list before
            // the loop.
            var go = Instantiate(artifactUiChoiceDisplayPrefab, DestroyArtifactContainer);
            var ui = go.GetComponent<ArtifactUiChoiceDisplay>();
            ui.SetUp(art);
            ui.destroyArtifact = true; // géré par ton script ArtifactChoice
                                       // Analytics : artifact offert (à supprimer)
            GameAnalyticsManager.Instance.TrackArtifactOffered(art.id.ToString(), "delete");
        }
    }

    /// <summary>
    /// A null choice is ignored. The card's destroyArtifact flag routes it to the discard or the
    /// new selection, and OK is re-evaluated after either.
    /// </summary>
    public void OnChoiceClicked(ArtifactUiChoiceDisplay choice)
    {
        if (choice == null) return;

        // DESTROY SIDE
        if (choice.destroyArtifact)
            HandleDestroySelection(choice);
        else
            HandleNewSelection(choice);

        UpdateOKButtonState();
    }

    /// <summary>
    /// Clicking the selected card again deselects it, and clicking another moves the highlight, so
    /// at most one new artifact is selected.
    /// </summary>
    private void HandleNewSelection(ArtifactUiChoiceDisplay choice)
    {
        if (selectedNewArtifact == choice)
        {
            selectedNewArtifact.SetSelected(false);
            selectedNewArtifact = null;
            return;
        }

        if (selectedNewArtifact != null)
            selectedNewArtifact.SetSelected(false);

        selectedNewArtifact = choice;
        selectedNewArtifact.SetSelected(true);
    }

    /// <summary>
    /// Same toggle rule as the new side, keeping at most one owned artifact marked for removal.
    /// </summary>
    private void HandleDestroySelection(ArtifactUiChoiceDisplay choice)
    {
        if (selectedToDestroy == choice)
        {
            selectedToDestroy.SetSelected(false);
            selectedToDestroy = null;
            return;
        }

        if (selectedToDestroy != null)
            selectedToDestroy.SetSelected(false);

        selectedToDestroy = choice;
        selectedToDestroy.SetSelected(true);
    }

    private void UpdateOKButtonState()
    {
        if (OKButton == null) return;

        // Outside discard mode, a new pick alone enables OK.
        if (!needToDestroyArtifact)
        {
            OKButton.interactable = (selectedNewArtifact != null);
            return;
        }

        // Mode destroy: besoin des 2
        OKButton.interactable = (selectedNewArtifact != null && selectedToDestroy != null);
    }



    /// <summary>
    /// Repeats the OK button's conditions and returns without change when they are not met.
    /// </summary>
    public void Ok()
    {
        if (!needToDestroyArtifact && selectedNewArtifact == null)
            return;

        if (needToDestroyArtifact)
        {
            if (selectedNewArtifact == null || selectedToDestroy == null)
                return;

            // The discard is removed before the new artifact is added, so the owned count drops
            // before it rises again.
            ArtifactManager.Instance.RemoveArtifact(selectedToDestroy.Data);
            GameAnalyticsManager.Instance.TrackArtifactDeleted(selectedToDestroy.Data.id.ToString(), "reward");
        }

        ArtifactManager.Instance.AddArtifact(selectedNewArtifact.Data);
        GameAnalyticsManager.Instance.TrackArtifactChosen(selectedNewArtifact.Data.id.ToString(), "reward");
        choiceMade = true;
        // Re-enables Skip, which the tutorial offer had disabled.
        if (SkipButton != null) SkipButton.interactable = true;

        // Subscribers run before the fade-out starts. choiceMade is already true, so the waiting
        // coroutine resumes on its next check.
        OnArtifactChosen?.Invoke();
        StartCoroutine(FadeOutPanel());
    }

    public void Skip()
    {
        // Ends the wait without adding or removing any artifact.
        choiceMade = true;
        GameAnalyticsManager.Instance.TrackArtifactSkipped("reward");
        StartCoroutine(FadeOutPanel());
    }

    /// <summary>
    /// Hides the panel but leaves choiceMade false, so ShowAndWait keeps waiting. The return button
    /// is shown, and Maximize hides it again and fades the panel back in.
    /// </summary>
    public void Minimize()
    {
        Debug.Log("Minimize");
        ReturnMinimizeButton.gameObject.SetActive(true);
        StartCoroutine(FadeOutPanel());
    }

    public void Maximize()
    {
        ReturnMinimizeButton.gameObject.SetActive(false);
        StartCoroutine(FadeInPanel());
    }


}
