// Stand-in for Unity.Services.Authentication (Unity Gaming Services, not rebuilt): one local player.
using System.Threading.Tasks;

namespace Unity.Services.Authentication
{
    public class SignInOptions
    {
    }

    public interface IAuthenticationService
    {
        bool IsSignedIn { get; }

        string PlayerId { get; }

        string PlayerName { get; }

        Task SignInAnonymouslyAsync(SignInOptions options = null);
    }

    public static class AuthenticationService
    {
        public static IAuthenticationService Instance { get; } = new LocalAuthenticationService();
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
    }
}
