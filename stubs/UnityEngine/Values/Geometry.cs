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

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

        public Vector2 position
        {
            get => new Vector2(x, y);
            set
            {
                x = value.x;
                y = value.y;
            }
        }

        public Vector2 size
        {
            get => new Vector2(width, height);
            set
            {
                width = value.x;
                height = value.y;
            }
        }

        public Vector2 center
        {
            get => new Vector2(x + width / 2f, y + height / 2f);
            set
            {
                x = value.x - width / 2f;
                y = value.y - height / 2f;
            }
        }

        public Vector2 min => new Vector2(xMin, yMin);
        public Vector2 max => new Vector2(xMax, yMax);

        public float xMin
        {
            get => Math.Min(x, x + width);
            set
            {
                float old = xMax;
                x = value;
                width = old - x;
            }
        }

        public float yMin
        {
            get => Math.Min(y, y + height);
            set
            {
                float old = yMax;
                y = value;
                height = old - y;
            }
        }

        public float xMax
        {
            get => Math.Max(x, x + width);
            set => width = value - x;
        }

        public float yMax
        {
            get => Math.Max(y, y + height);
            set => height = value - y;
        }

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        public bool Contains(Vector3 point) => Contains(new Vector2(point.x, point.y));
        public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;

        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);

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
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Extents * 2f;
            set => m_Extents = value * 0.5f;
        }

        public Vector3 extents
        {
            get => m_Extents;
            set => m_Extents = value;
        }

        public Vector3 min
        {
            get => m_Center - m_Extents;
            set => SetMinMax(value, max);
        }

        public Vector3 max
        {
            get => m_Center + m_Extents;
            set => SetMinMax(min, value);
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        public void Expand(float amount) => m_Extents += new Vector3(amount, amount, amount) * 0.5f;

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        public bool Intersects(Bounds other)
        {
            Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);

        public bool Equals(Bounds other) => m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents);
        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public override int GetHashCode() => m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2);

        public override string ToString() => $"Center: {m_Center}, Extents: {m_Extents}";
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

        public BoundsInt(Vector3Int position, Vector3Int size)
        {
            m_Position = position;
            m_Size = size;
        }

        public Vector3Int position
        {
            get => m_Position;
            set => m_Position = value;
        }

        public Vector3Int size
        {
            get => m_Size;
            set => m_Size = value;
        }

        public int x
        {
            get => m_Position.x;
            set => m_Position.x = value;
        }

        public int y
        {
            get => m_Position.y;
            set => m_Position.y = value;
        }

        public int z
        {
            get => m_Position.z;
            set => m_Position.z = value;
        }

        public Vector3 center => new Vector3(x + m_Size.x / 2f, y + m_Size.y / 2f, z + m_Size.z / 2f);

        public Vector3Int min
        {
            get => new Vector3Int(xMin, yMin, zMin);
            set
            {
                xMin = value.x;
                yMin = value.y;
                zMin = value.z;
            }
        }

        public Vector3Int max
        {
            get => new Vector3Int(xMax, yMax, zMax);
            set
            {
                xMax = value.x;
                yMax = value.y;
                zMax = value.z;
            }
        }

        public int xMin
        {
            get => Math.Min(m_Position.x, m_Position.x + m_Size.x);
            set
            {
                int old = xMax;
                m_Position.x = value;
                m_Size.x = old - value;
            }
        }

        public int yMin
        {
            get => Math.Min(m_Position.y, m_Position.y + m_Size.y);
            set
            {
                int old = yMax;
                m_Position.y = value;
                m_Size.y = old - value;
            }
        }

        public int zMin
        {
            get => Math.Min(m_Position.z, m_Position.z + m_Size.z);
            set
            {
                int old = zMax;
                m_Position.z = value;
                m_Size.z = old - value;
            }
        }

        /// <summary>Exclusive, as in Unity: position + size.</summary>
        public int xMax
        {
            get => Math.Max(m_Position.x, m_Position.x + m_Size.x);
            set => m_Size.x = value - m_Position.x;
        }

        public int yMax
        {
            get => Math.Max(m_Position.y, m_Position.y + m_Size.y);
            set => m_Size.y = value - m_Position.y;
        }

        public int zMax
        {
            get => Math.Max(m_Position.z, m_Position.z + m_Size.z);
            set => m_Size.z = value - m_Position.z;
        }

        public void SetMinMax(Vector3Int minPosition, Vector3Int maxPosition)
        {
            m_Position = minPosition;
            m_Size = maxPosition - minPosition;
        }

        public bool Contains(Vector3Int p)
            => p.x >= xMin && p.y >= yMin && p.z >= zMin && p.x < xMax && p.y < yMax && p.z < zMax;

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
