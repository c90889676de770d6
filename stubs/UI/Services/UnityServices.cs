// Stand-in for Unity.Services.Core.UnityServices (Unity Gaming Services, not rebuilt): nothing to reach, ready at once.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static Task InitializeAsync()
        {
            return Task.CompletedTask;
        }
    }
}
