// Host side of the Unity Gaming Services stand-ins (not part of Unity): what the player and the tests read or seed.
using System.Collections.Generic;
using Unity.Services.Analytics;
using Unity.Services.Authentication;
using Unity.Services.Leaderboards;

namespace UnityStandIn
{
    public static class OnlineServices
    {
        /// <summary>Every CustomEvent recorded while data collection ran, in order.</summary>
        public static IReadOnlyList<CustomEvent> AnalyticsEvents
        {
            get { return AnalyticsService.Local.events; }
        }

        /// <summary>Puts another player's score on a leaderboard (kept only if it beats that player's best).</summary>
        public static void AddLeaderboardScore(string leaderboardId, string playerId, string playerName, double score)
        {
            LeaderboardsService.Local.Submit(leaderboardId, playerId, playerName, score);
        }

        /// <summary>Forgets the events, the leaderboards and the sign-in, as a fresh start of the game.</summary>
        public static void Reset()
        {
            AnalyticsService.Local.events.Clear();
            AnalyticsService.Local.collecting = false;
            AuthenticationService.Local.SignOut();
            AuthenticationService.Local.playerName = "Player";
            LeaderboardsService.Local.Clear();
        }
    }
}
