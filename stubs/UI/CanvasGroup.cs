// Stand-in for UnityEngine.CanvasGroup (Unity engine, not rebuilt).
using System;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        /// <summary>True unless an enabled CanvasGroup on the object or above it fails the test.</summary>
        internal static bool AllAllow(GameObject gameObject, Func<CanvasGroup, bool> test)
        {
            for (var t = gameObject != null ? gameObject.transform : null; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !test(group))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
