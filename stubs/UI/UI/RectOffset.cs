// Stand-in for UnityEngine.RectOffset (Unity engine, not rebuilt).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        /// <summary>
        /// Only bottom; Unity's also has left, right and top.
        /// </summary>
        public int bottom { get; set; }
    }
}
