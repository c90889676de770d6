// Stand-in for UnityEngine.Canvas and UnityEngine.RenderMode (Unity engine, not rebuilt).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
    }

    /// <summary>The root of the UI. The stand-in treats every canvas as screen space: UI positions are screen pixels.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; }

        /// <summary>
        /// Always 1 here, unlike Unity.
        /// </summary>
        public float scaleFactor { get; } = 1f;
    }
}
