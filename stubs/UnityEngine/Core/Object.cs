// Stand-in for UnityEngine.Object (Unity engine, not rebuilt): destroyed objects compare equal to null;
// Destroy at the end of the frame, DestroyImmediate at once; Instantiate copies a whole hierarchy.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Only None is defined here; Unity's FindObjectsSortMode also has InstanceID.
    /// </summary>
    public enum FindObjectsSortMode
    {
        None
    }

    public class Object
    {
        private static int nextId;
        private readonly int id = ++nextId;
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        public int GetInstanceID() => id;

        public override string ToString() => $"{name} ({GetType().Name})";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => id;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj, float t = 0f) => Engine.ScheduleDestroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, false, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => Cloner.Clone(original, parent, worldPositionStays, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Cloner.Clone(original, null, true, (position, rotation));

        /// <summary>
        /// The sort mode is ignored. Only components on objects active in the hierarchy are found,
        /// as Unity does by default.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            var found = new List<T>();
            foreach (var root in Engine.Roots)
            {
                found.AddRange(root.GetComponentsInChildren<T>(false));
            }
            return found.ToArray();
        }
    }
}
