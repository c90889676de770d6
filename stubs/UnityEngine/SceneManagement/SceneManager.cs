// Stand-in for UnityEngine.SceneManagement (Unity engine, not rebuilt): LoadScene rebuilds the scene at the
// end of the frame with the builder the start registered (UnityStandIn.Engine.SceneBuilder).
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => Engine.SceneName;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();

        public static void LoadScene(string sceneName) => Engine.RequestLoad();
    }
}
