// Stand-in for UnityEngine.Rect, Bounds and BoundsInt (Unity engine, not rebuilt).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Equals(Rect other) => x == other.x && y == other.y && width == other.width && height == other.height;
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);

        public override string ToString()
        {
            var c = CultureInfo.InvariantCulture;
            return $"(x:{x.ToString("F2", c)}, y:{y.ToString("F2", c)}, width:{width.ToString("F2", c)}, height:{height.ToString("F2", c)})";
        }
    }

    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        /// <summary>
        /// Center and extents are read-only here, while Unity's Bounds lets center, extents, size,
        /// min and max be set, so a box cannot be moved or resized in place with this stub.
        /// </summary>
        public Vector3 center { get; }

        public Vector3 extents { get; }

        public Vector3 min => center - extents;

        public Vector3 max => center + extents;

        public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);

        public bool Equals(Bounds other) => center.Equals(other.center) && extents.Equals(other.extents);
        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public override int GetHashCode() => center.GetHashCode() ^ (extents.GetHashCode() << 2);

        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }

    [Serializable]
    public struct BoundsInt : IEquatable<BoundsInt>
    {
        private Vector3Int m_Position;
        private Vector3Int m_Size;

        public BoundsInt(int xMin, int yMin, int zMin, int sizeX, int sizeY, int sizeZ)
        {
            m_Position = new Vector3Int(xMin, yMin, zMin);
            m_Size = new Vector3Int(sizeX, sizeY, sizeZ);
        }

        public int xMin => Math.Min(m_Position.x, m_Position.x + m_Size.x);

        public int yMin => Math.Min(m_Position.y, m_Position.y + m_Size.y);

        public int zMin => Math.Min(m_Position.z, m_Position.z + m_Size.z);

        /// <summary>Exclusive, as in Unity: position + size.</summary>
        public int xMax => Math.Max(m_Position.x, m_Position.x + m_Size.x);

        public int yMax => Math.Max(m_Position.y, m_Position.y + m_Size.y);

        public int zMax => Math.Max(m_Position.z, m_Position.z + m_Size.z);

        /// <summary>Every cell inside, x fastest, then y, then z (as Unity's PositionEnumerator).</summary>
        public IEnumerable<Vector3Int> allPositionsWithin
        {
            get
            {
                int x0 = xMin, x1 = xMax, y0 = yMin, y1 = yMax, z0 = zMin, z1 = zMax;
                for (int zz = z0; zz < z1; zz++)
                {
                    for (int yy = y0; yy < y1; yy++)
                    {
                        for (int xx = x0; xx < x1; xx++)
                        {
                            yield return new Vector3Int(xx, yy, zz);
                        }
                    }
                }
            }
        }

        public static bool operator ==(BoundsInt a, BoundsInt b) => a.m_Position == b.m_Position && a.m_Size == b.m_Size;
        public static bool operator !=(BoundsInt a, BoundsInt b) => !(a == b);

        public bool Equals(BoundsInt other) => this == other;
        public override bool Equals(object other) => other is BoundsInt b && Equals(b);
        public override int GetHashCode() => m_Position.GetHashCode() ^ (m_Size.GetHashCode() << 2);

        public override string ToString() => $"Position: {m_Position}, Size: {m_Size}";
    }
}
