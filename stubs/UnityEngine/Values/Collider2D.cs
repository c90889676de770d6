// Stand-in for UnityEngine.Collider2D and BoxCollider2D (Unity engine, not rebuilt): a box on the object's
// position (1 x 1 units for a plain Collider2D), for the player to find what a map click hits.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Offset;

        /// <summary>The box's size in local units.</summary>
        internal virtual Vector2 LocalSize => Vector2.one;

        /// <summary>The world box: the object's position plus offset, the size scaled by its lossy scale.</summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Vector3 center = t.position + new Vector3(m_Offset.x * scale.x, m_Offset.y * scale.y, 0f);
                Vector2 size = LocalSize;
                return new Bounds(center, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override Vector2 LocalSize => m_Size;
    }
}
