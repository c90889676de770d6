/*
 * Runs the opening artifact pick. It fills a container with up to four random unowned artifacts,
 * fades the panel in and holds the caller's coroutine until a card is clicked. A click goes
 * straight to OnChoiceClicked, which adds the artifact at once and starts the fade-out, with no
 * confirm step. Reroll rebuilds the list from a fresh shuffle and counts down the rerolls left on
 * its button label. Awake leaves the panel invisible and unclickable, so it only appears once
 * ShowAndWait runs.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArtifactChoiceFirstManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform NewArtifactContainer;
    [SerializeField] private GameObject Panel;

    private CanvasGroup panelCg;
    [SerializeField] private Button rerollButton;

    /// <summary>
    /// Starts at 2. Each Reroll lowers it, and the button is disabled once it reaches 0, so two
    /// rerolls are possible.
    /// </summary>
    private int rerollChanceLeft = 2;

    [Header("Prefab")]
    [SerializeField] private GameObject artifactUiChoiceDisplayPrefab;

    private ArtifactUiChoiceDisplay selectedNewArtifact;

    /// <summary>
    /// Set to true by OnChoiceClicked, which releases the WaitUntil in ShowAndWait.
    /// </summary>
    private bool choiceMade = false;

    public static ArtifactChoiceFirstManager Instance { get; private set; }

    private void Awake()
    {
        // A second instance destroys its own GameObject and returns before touching Instance or
        // the panel.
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

        // The panel stays hidden and ignores raycasts until FadeInPanel runs.
        panelCg.alpha = 0f;
        panelCg.interactable = false;
        panelCg.blocksRaycasts = false;
    }

    /// <summary>
    /// A appeler depuis un MonoBehaviour pour afficher le panneau et attendre le choix de l'utilisateur
    /// </summary>
    public IEnumerator ShowAndWait()
    {
        GenerateNewArtifactList();
        yield return FadeInPanel();
        yield return new WaitUntil(() => choiceMade);
    }

    // --- Animations ---

    IEnumerator FadeInPanel()
    {
        Panel.SetActive(true);

        panelCg.interactable = false;
        panelCg.blocksRaycasts = false;

        panelCg.alpha = 0f;
        // Interaction stays off for the whole 0.5 s fade, so no card can be clicked while it is
        // still transparent.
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
        // 1) Reset UI
        foreach (Transform child in NewArtifactContainer)
            Destroy(child.gameObject);

        // 2) Nombre d'artifacts offerts: 4
        int newCount = 4;

        // 4) Tirage (toujours uniques dans CE choix)
        int year = TurnManager.Instance != null ? TurnManager.Instance.year : 1;

        // A candidate must be non-null, not flagged forbidFirstPick and unlocked for the current
        // year; in year 1 an artifact with minYear 2 is dropped. Sorting on a random key shuffles
        // them, and Take(4) then yields distinct cards, or fewer if under four remain.
        var candidates = ArtifactManager.Instance.GetUnownedArtifacts()
            .Where(a =>
                a != null
                && !a.forbidFirstPick
                && !(year < a.minYear)
            )
            .OrderBy(_ => GameRng.NextDouble())
            .ToList();

        // 5) Spawn UI
        var newPicks = candidates.Take(newCount)
            .ToList();

        foreach (var art in newPicks)
        {
            var go = Instantiate(artifactUiChoiceDisplayPrefab, NewArtifactContainer);
            var ui = go.GetComponent<ArtifactUiChoiceDisplay>();
            ui.SetUp(art);
            ui.firstTime = true;

            // Analytics : artifact offert
            GameAnalyticsManager.Instance.TrackArtifactOffered(art.id.ToString(), "first");
        }
    }

    /// <summary>
    /// Commits the clicked card immediately: the artifact is added and choiceMade is set before the
    /// fade-out starts.
    /// </summary>
    public void OnChoiceClicked(ArtifactUiChoiceDisplay choice)
    {
        GameAnalyticsManager.Instance.TrackArtifactChosen(choice.Data.id.ToString(), "first");
        ArtifactManager.Instance.AddArtifact(choice.Data);
        choiceMade = true;

        StartCoroutine(FadeOutPanel());
    }

    public void Reroll()
    {
        GameAnalyticsManager.Instance.TrackArtifactReroll();
        rerollChanceLeft--;
        GenerateNewArtifactList();
        // The label is rewritten after the count drops, so the first reroll shows "Reroll (1)" and
        // the second "Reroll (0)".
        rerollButton.GetComponentInChildren<TextMeshProUGUI>().text = $"Reroll ({rerollChanceLeft})";
        if (rerollChanceLeft <= 0)
        {
            rerollButton.interactable = false;
        }
    }


}
