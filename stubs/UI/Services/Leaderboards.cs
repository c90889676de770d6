// Stand-in for Unity.Services.Leaderboards and its Models (Unity Gaming Services, not rebuilt): leaderboards kept
// in memory, each player's best score (the "keep best" update), answered highest first with 0-based ranks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Leaderboards.Models;

namespace Unity.Services.Leaderboards
{
    public class AddPlayerScoreOptions
    {
    }

    public class GetScoresOptions
    {
        public int? Limit { get; set; }
    }

    public interface ILeaderboardsService
    {
        Task<LeaderboardEntry> AddPlayerScoreAsync(string leaderboardId, double score, AddPlayerScoreOptions options = null);

        Task<LeaderboardScoresPage> GetScoresAsync(string leaderboardId, GetScoresOptions options = null);
    }

    public static class LeaderboardsService
    {
        public static ILeaderboardsService Instance { get; } = new LocalLeaderboardsService();
    }

    internal sealed class LocalLeaderboardsService : ILeaderboardsService
    {
        private sealed class Best
        {
            public string playerId;
            public string playerName;
            public double score;
            public long order;
        }

        /// <summary>
        /// Boards live only in this process's memory, so every score is lost when it ends, unlike
        /// Unity's service, which keeps them on its servers.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Best>> m_Boards = new Dictionary<string, Dictionary<string, Best>>();

        private long m_Order;

        /// <summary>Keeps the player's best score; answers the player's entry with its rank.</summary>
        public Task<LeaderboardEntry> AddPlayerScoreAsync(string leaderboardId, double score, AddPlayerScoreOptions options = null)
        {
            var auth = AuthenticationService.Instance;
            if (!auth.IsSignedIn)
            {
                return Task.FromException<LeaderboardEntry>(new InvalidOperationException("Leaderboards: the player is not signed in."));
            }
            Submit(leaderboardId, auth.PlayerId, auth.PlayerName, score);
            return Task.FromResult(Ranked(leaderboardId).First(e => e.PlayerId == auth.PlayerId));
        }

        /// <summary>The top scores, highest first (ties: the earlier score first); Limit 10 by default.</summary>
        public Task<LeaderboardScoresPage> GetScoresAsync(string leaderboardId, GetScoresOptions options = null)
        {
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                return Task.FromException<LeaderboardScoresPage>(new InvalidOperationException("Leaderboards: the player is not signed in."));
            }
            int limit = Math.Max(1, Math.Min(1000, options?.Limit ?? 10));
            var results = Ranked(leaderboardId).Take(limit).ToList();
            return Task.FromResult(new LeaderboardScoresPage(results));
        }

        internal void Submit(string leaderboardId, string playerId, string playerName, double score)
        {
            if (!m_Boards.TryGetValue(leaderboardId, out var board))
            {
                board = new Dictionary<string, Best>();
                m_Boards[leaderboardId] = board;
            }
            if (board.TryGetValue(playerId, out var best))
            {
                best.playerName = playerName;
                // This stub always keeps the higher score, whatever update strategy a real Unity
                // leaderboard is set up with.
                if (score <= best.score)
                {
                    return;
                }
            }
            else
            {
                best = new Best { playerId = playerId, playerName = playerName };
                board[playerId] = best;
            }
            best.score = score;
            best.order = m_Order++;
        }

        private List<LeaderboardEntry> Ranked(string leaderboardId)
        {
            if (!m_Boards.TryGetValue(leaderboardId, out var board))
            {
                return new List<LeaderboardEntry>();
            }
            // Always highest first here, while a real Unity leaderboard can also be set to sort
            // ascending.
            return board.Values
                .OrderByDescending(b => b.score)
                .ThenBy(b => b.order)
                .Select((b, rank) => new LeaderboardEntry(b.playerId, b.playerName, rank, b.score))
                .ToList();
        }
    }
}

namespace Unity.Services.Leaderboards.Models
{
    public class LeaderboardEntry
    {
        public LeaderboardEntry(string playerId, string playerName, int rank, double score)
        {
            PlayerId = playerId;
            PlayerName = playerName;
            Rank = rank;
            Score = score;
        }

        public string PlayerId { get; }

        public string PlayerName { get; }

        /// <summary>0-based: the best score has rank 0.</summary>
        public int Rank { get; }

        public double Score { get; }
    }

    public class LeaderboardScoresPage
    {
        public LeaderboardScoresPage(List<LeaderboardEntry> results = null)
        {
            Results = results ?? new List<LeaderboardEntry>();
        }

        public List<LeaderboardEntry> Results { get; }
    }
}
