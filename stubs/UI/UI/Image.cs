// Stand-in for UnityEngine.UI.Image (Unity engine, not rebuilt). Nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        /// <summary>
        /// Sliced and Tiled are absent here.
        /// </summary>
        public enum Type
        {
            Simple = 0,
            Filled = 3,
        }

        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; } = Type.Simple;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
