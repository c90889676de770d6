// Stand-in for UnityEngine.Texture, Texture2D, Sprite, Shader, Material, Renderer, SpriteRenderer and
// LineRenderer (Unity engine, not rebuilt): plain holders of what the scripts set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;

        public virtual int width
        {
            get => m_Width;
            set => m_Width = value;
        }

        public virtual int height
        {
            get => m_Height;
            set => m_Height = value;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit = 100f;

        private Sprite()
        {
        }

        public Texture2D texture => m_Texture;

        public Rect rect => m_Rect;

        public Rect textureRect => m_Rect;

        /// <summary>In pixels, as Unity gives it.</summary>
        public Vector2 pivot => m_Pivot;

        public float pixelsPerUnit => m_PixelsPerUnit;

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                var center = new Vector3(size.x / 2f - m_Pivot.x / m_PixelsPerUnit, size.y / 2f - m_Pivot.y / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>A sprite of the given part of a texture; pivot is normalised (0.5, 0.5 the centre).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit
            };
        }

        /// <summary>A blank sprite with this name on a blank texture (for the host's placeholder assets).</summary>
        internal static Sprite CreatePlaceholder(string name, int width = 100, int height = 100)
        {
            var texture = new Texture2D(width, height) { name = name };
            var sprite = Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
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
        [SerializeField] private Shader m_Shader;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Texture m_MainTexture;

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
            m_MainTexture = source.m_MainTexture;
            name = source.name;
        }

        public Shader shader
        {
            get => m_Shader;
            set => m_Shader = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public Texture mainTexture
        {
            get => m_MainTexture;
            set => m_MainTexture = value;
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
            set => m_Enabled = value;
        }

        public bool isVisible => m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        public Material material
        {
            get => m_Material;
            set => m_Material = value;
        }

        public Material sharedMaterial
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
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;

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

        public bool flipX
        {
            get => m_FlipX;
            set => m_FlipX = value;
        }

        public bool flipY
        {
            get => m_FlipY;
            set => m_FlipY = value;
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3>();
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_UseWorldSpace = true;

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

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;

        public Vector3 GetPosition(int index) => m_Positions[index];

        /// <summary>Sets the first positionCount positions (as Unity: the count is not changed).</summary>
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Count; i++) m_Positions[i] = positions[i];
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Count);
            for (int i = 0; i < n; i++) positions[i] = m_Positions[i];
            return n;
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

        public float widthMultiplier
        {
            get => m_StartWidth;
            set
            {
                m_StartWidth = value;
                m_EndWidth = value;
            }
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

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        public bool useWorldSpace
        {
            get => m_UseWorldSpace;
            set => m_UseWorldSpace = value;
        }
    }
}
