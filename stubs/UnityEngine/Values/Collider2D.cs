// Stand-in for UnityEngine.Collider2D and BoxCollider2D (Unity engine, not rebuilt): a box on the object's
// position (1 x 1 units for a plain Collider2D), for the player to find what a map click hits.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>The box's size in local units.</summary>
        internal virtual Vector2 LocalSize => Vector2.one;

        /// <summary>The world box: on the object's position, the size scaled by its lossy scale.</summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(t.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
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
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 LocalSize => size;
    }
}
