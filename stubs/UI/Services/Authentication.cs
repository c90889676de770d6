// Stand-in for Unity.Services.Authentication (Unity Gaming Services, not rebuilt): one local player.
using System;
using System.Threading.Tasks;

namespace Unity.Services.Authentication
{
    public class SignInOptions
    {
        public bool CreateAccount { get; set; }
    }

    public interface IAuthenticationService
    {
        bool IsSignedIn { get; }

        string PlayerId { get; }

        string PlayerName { get; }

        Task SignInAnonymouslyAsync(SignInOptions options = null);

        Task<string> GetPlayerNameAsync(bool autoGenerate = true);

        Task<string> UpdatePlayerNameAsync(string playerName);

        void SignOut(bool clearCredentials = false);
    }

    public static class AuthenticationService
    {
        private static readonly LocalAuthenticationService s_Instance = new LocalAuthenticationService();

        public static IAuthenticationService Instance
        {
            get { return s_Instance; }
        }

        internal static LocalAuthenticationService Local
        {
            get { return s_Instance; }
        }
    }

    internal sealed class LocalAuthenticationService : IAuthenticationService
    {
        internal const string LocalPlayerId = "local-player";

        internal string playerName = "Player";

        public bool IsSignedIn { get; private set; }

        /// <summary>Null until signed in, as in Unity.</summary>
        public string PlayerId
        {
            get { return IsSignedIn ? LocalPlayerId : null; }
        }

        public string PlayerName
        {
            get { return IsSignedIn ? playerName : null; }
        }

        /// <summary>Signs the local player in at once (again is harmless).</summary>
        public Task SignInAnonymouslyAsync(SignInOptions options = null)
        {
            IsSignedIn = true;
            return Task.CompletedTask;
        }

        public Task<string> GetPlayerNameAsync(bool autoGenerate = true)
        {
            return Task.FromResult(PlayerName);
        }

        public Task<string> UpdatePlayerNameAsync(string playerName)
        {
            if (string.IsNullOrWhiteSpace(playerName))
            {
                return Task.FromException<string>(new ArgumentException("The player name is empty.", nameof(playerName)));
            }
            this.playerName = playerName.Trim();
            return Task.FromResult(this.playerName);
        }

        public void SignOut(bool clearCredentials = false)
        {
            IsSignedIn = false;
        }
    }
}
