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
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";

        public bool enabled
        {
            get => m_Enabled;
        }

        public Material material
        {
            get => m_Material;
            set => m_Material = value;
        }

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        public string sortingLayerName
        {
            get => m_SortingLayerName;
            set => m_SortingLayerName = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3>();
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;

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

        public float startWidth
        {
            get => m_StartWidth;
            set => m_StartWidth = value;
        }

        public float endWidth
        {
            get => m_EndWidth;
            set => m_EndWidth = value;
        }

        public Color startColor
        {
            get => m_StartColor;
            set => m_StartColor = value;
        }

        public Color endColor
        {
            get => m_EndColor;
            set => m_EndColor = value;
        }
    }
}
