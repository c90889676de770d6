/*
 * Shows the end-of-year results panel and holds the calling coroutine until the player presses
 * continue. ShowAndWait fills the score fields from a YearScoreResult and rebuilds the artifact
 * icon grid. It then picks one of three outcomes: final victory, a won year mid-run, or a loss.
 * The final victory and loss paths also submit the total score and list the top leaderboard
 * entries. Continue sets the flag ShowAndWait waits on, then resumes play or reloads the scene; it
 * uses the same year-versus-run-length test, so its action matches the label shown.
 */
using System.Collections;
using System.Text;
using System.Threading.Tasks;
using TMPro;
using Unity.Services.Leaderboards.Models;
using Unity.Services.Authentication;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndYearPanelManager : MonoBehaviour
{
    public static EndYearPanelManager Instance;

    public GameObject panel;
    [Header("UI Refs")]
    public TextMeshProUGUI title;
    public TextMeshProUGUI time;
    public TextMeshProUGUI goldValueText;
    public TextMeshProUGUI diversityValueText;
    public TextMeshProUGUI efficiencyValueText;
    public TextMeshProUGUI chainMaxValueText;
    public TextMeshProUGUI yearScoreValueText;
    public TextMeshProUGUI totalScoreValueText;
    public Transform gridArtifact;
    public TextMeshProUGUI leaderboardText;

    [Header("Continue")]
    [SerializeField] private Button continueButton;

    /// <summary>
    /// Reset at the start of every ShowAndWait and set only by Continue; the WaitUntil at the end
    /// of ShowAndWait polls it each frame.
    /// </summary>
    private bool choiceMade = false;
    /// <summary>
    /// Kept from ShowAndWait so Continue can choose between resuming and reloading.
    /// </summary>
    private bool yearWon;

    private void Awake()
    {
        // A second instance destroys its whole GameObject, not just this component.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public IEnumerator ShowAndWait(YearScoreResult r, bool _yearWon = false)
    {
        choiceMade = false;
        yearWon = _yearWon;
        // True only for a won year that is also the last one, e.g. year 5 with runDurationYears 5;
        // winning year 3 of 5 leaves it false.
        bool EndRun = yearWon && TurnManager.Instance.year >= GameManager.Instance.runDurationYears;

        Debug.Log($"[EndYearPanel] yearWon={yearWon} TurnManager.Instance.year={TurnManager.Instance.year} r.year {r.Year} runDurationYears={GameManager.Instance.runDurationYears} TurnYear={(TurnManager.Instance != null ? TurnManager.Instance.year : -1)}");

        panel.SetActive(true);

        goldValueText.text = r.GoldPaid.ToString();
        diversityValueText.text = r.DiversityFactor.ToString("0.##");
        efficiencyValueText.text = r.EfficiencyFactor.ToString("0.##");
        chainMaxValueText.text = r.ChainFactor.ToString("0.###");
        yearScoreValueText.text = r.YearScore.ToString();
        totalScoreValueText.text = $"{ScoreManager.Instance.actualScore}";
        // Time since the scene loaded, split into hours, minutes and seconds; e.g. 3725.4 s gives
        // 01:02:05. It restarts at zero after Continue reloads the scene.
        float t = Time.timeSinceLevelLoad;
        int h = Mathf.FloorToInt(t / 3600);
        int m = Mathf.FloorToInt((t % 3600) / 60);
        int s = Mathf.FloorToInt(t % 60);
        time.text = $"Year {TurnManager.Instance.year}/{GameManager.Instance.runDurationYears} - {h:00}:{m:00}:{s:00}";

        // Destroy is deferred to the end of the frame, so the old icons are still children while
        // the new ones are added.
        foreach (Transform child in gridArtifact) 
        {
            Destroy(child.gameObject);
        }
        foreach (var a in ArtifactManager.Instance.OwnedArtifacts)
        {
            GameObject artifactIcon = Instantiate(
                ArtifactManager.Instance.prefabArtifactUIIconDisplay,
                gridArtifact);
            artifactIcon.GetComponent<ArtifactUIIconDisplay>().SetUp(a);
        }

        var goldUI = panel.GetComponentInChildren<GoldUI>();
        if (goldUI != null) goldUI.ForceRefresh();

        if( yearWon && EndRun )
        {
            
            title.text = string.Format(LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "end_year_final_title"),
                                               r.Year,
                                               GameManager.Instance.runDurationYears);
            continueButton.GetComponentInChildren<TextMeshProUGUI>().text = "Restart";

            GameAnalyticsManager.Instance.TrackRunEnd("victory");

            leaderboardText.gameObject.SetActive(true);
            leaderboardText.text = "Loading leaderboard...";
            // Runs alongside the WaitUntil below, so the player can continue before the
            // leaderboard finishes loading.
            StartCoroutine(SubmitThenLoadLeaderboardRoutine(10));
        }
        else if(yearWon)
        {
            string line1 = LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "end_year_panel_well_done");
            // Calculate collection efficiency percentage (0-100)
            int currentYearTaxGoal = TurnManager.Instance.Taxes;
            // Share of the tax goal paid, with a zero goal giving 0; e.g. 90 gold against 120
            // taxes gives 0.75, shown as 75.
            float collectionPercent = currentYearTaxGoal > 0 
                ? (float)r.GoldPaid / currentYearTaxGoal 
                : 0f;
            
            string line2 = string.Format(
                LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "end_year_panel_summary"),
                r.Year,
                Mathf.RoundToInt(collectionPercent * 100f)
            );
            
            title.text = $"{line1}\n{line2}";                                                                   
            continueButton.GetComponentInChildren<TextMeshProUGUI>().text = LocalizationSettings.StringDatabase.GetLocalizedString("general_ui", "continue");
        }
        else
        {
            title.text = "<size=150%><color=red>You lose</color></size>";
            continueButton.GetComponentInChildren<TextMeshProUGUI>().text = "Restart";

            GameAnalyticsManager.Instance.TrackRunEnd("death");

            leaderboardText.gameObject.SetActive(true);
            leaderboardText.text = "Loading leaderboard...";
            StartCoroutine(SubmitThenLoadLeaderboardRoutine(10));
        }

        // Suspends the caller until Continue sets choiceMade.
        yield return new WaitUntil(() => choiceMade);
    }

    /// <summary>
    /// Submits the total score first so the fetched list can include it, then fetches the top limit
    /// entries. Each task is polled once per frame because a coroutine cannot await. Any failure
    /// writes a message into leaderboardText and ends the routine.
    /// </summary>
    private IEnumerator SubmitThenLoadLeaderboardRoutine(int limit)
    {
        int score = ScoreManager.Instance.actualScore;

        Task submitTask = LeaderboardManager.Instance.SubmitScoreAsync(score);
        while (!submitTask.IsCompleted) yield return null;
        if (submitTask.Exception != null)
        {
            Debug.LogError(submitTask.Exception);
            leaderboardText.text = "Failed to submit score.";
            yield break;
        }

        Task<LeaderboardScoresPage> getTask = LeaderboardManager.Instance.GetTopScoresAsync(limit);
        while (!getTask.IsCompleted) yield return null;
        if (getTask.Exception != null)
        {
            Debug.LogError(getTask.Exception);
            leaderboardText.text = "Failed to load leaderboard.";
            yield break;
        }

        var page = getTask.Result;

        if (page == null || page.Results == null || page.Results.Count == 0)
        {
            leaderboardText.text = "No scores yet.";
            yield break;
        }

        var sb = new StringBuilder();
        // Ranks come from list order starting at 1, not from the entries themselves.
        int rank = 1;
        string localPlayerId = AuthenticationService.Instance.PlayerId;

        foreach (var e in page.Results)
        {
            // Matching on PlayerId bolds the signed-in player's row and tags it with (you).
            if (e.PlayerId == localPlayerId)
            {
                sb.AppendLine($"{rank}. <b>{e.PlayerName} (you)</b> - <b>{e.Score}</b>");
            }
            else
            {
                sb.AppendLine($"{rank}. {e.PlayerName} - {e.Score}");
            }

            rank++;
        }

        leaderboardText.text = sb.ToString();
    }



    /// <summary>
    /// Resumes only after a won year before the last one, e.g. year 3 of 5, by hiding the panel,
    /// returning to Idle and resetting mana. A loss or the final year reloads the active scene,
    /// which resets all scene state.
    /// </summary>
    public void Continue()
    {
        choiceMade = true;
        if (yearWon && TurnManager.Instance.year < GameManager.Instance.runDurationYears)
        {
            panel.SetActive(false);
            GameManager.Instance.ChangeState(GameState.Idle);
            GameManager.Instance.ResetMana();
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
