// Stand-in for UnityEngine.Texture, Texture2D, Sprite, Shader, Material, Renderer, SpriteRenderer and
// LineRenderer (Unity engine, not rebuilt): plain holders of what the scripts set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        /// <summary>A sprite of the given part of a texture; pivot is normalised (0.5, 0.5 the centre).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite();
        }
    }

    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>Any name gives a shader of that name.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            name = shader != null ? shader.name : "";
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Unity's getter gives the renderer its own copy of the material; here it returns the
        /// object that was set.
        /// </summary>
        public Material material { get; set; }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3>();

        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                if (value < 0) value = 0;
                while (m_Positions.Count > value) m_Positions.RemoveAt(m_Positions.Count - 1);
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
            }
        }

        /// <summary>Sets the first positionCount positions (as Unity: the count is not changed).</summary>
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++) m_Positions[i] = positions[i];
        }

        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;
    }
}
