/*
 * Wraps the Unity Leaderboards service for one leaderboard id, keeping a single instance. Each
 * call first signs in anonymously if no player is signed in, then either submits a score or
 * fetches the top entries.
 */
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Leaderboards;
using Unity.Services.Leaderboards.Models;
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager Instance { get; private set; }

    [Header("Leaderboard")]
    [SerializeField] private string leaderboardId = "run_score";

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public async Task SubmitScoreAsync(int score)
    {
        await SignInIfNeededAsync();
        await LeaderboardsService.Instance.AddPlayerScoreAsync(leaderboardId, score);
    }

    public async Task<LeaderboardScoresPage> GetTopScoresAsync(int limit)
    {
        await SignInIfNeededAsync();
        return await LeaderboardsService.Instance.GetScoresAsync(leaderboardId, new GetScoresOptions { Limit = limit });
    }

    // The leaderboards service answers signed-in players only
    private static async Task SignInIfNeededAsync()
    {
        // Both public calls await this first, so a failed sign-in throws before any leaderboard
        // request is sent.
        if (!AuthenticationService.Instance.IsSignedIn)
            await AuthenticationService.Instance.SignInAnonymouslyAsync();
    }
}
