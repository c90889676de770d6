// Stand-in for UnityEngine.RectOffset (Unity engine, not rebuilt).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public RectOffset()
        {
        }

        public int left { get; }

        public int right { get; }

        public int top { get; }

        public int bottom { get; set; }

        public override string ToString()
        {
            return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
        }
    }
}
