// Stand-in for UnityEngine.Canvas and UnityEngine.RenderMode (Unity engine, not rebuilt).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    /// <summary>The root of the UI. The stand-in treats every canvas as screen space: UI positions are screen pixels.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

        private Camera m_Camera;

        private float m_ScaleFactor = 1f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
        }
    }
}
