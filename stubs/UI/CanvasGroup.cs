// Stand-in for UnityEngine.CanvasGroup (Unity engine, not rebuilt).
using System;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        private bool m_Interactable = true;

        private bool m_BlocksRaycasts = true;

        private bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
        }

        /// <summary>
        /// True unless an enabled CanvasGroup on the object or above it fails the test, as Unity walks the groups:
        /// upwards, stopping after an object whose group ignores parent groups.
        /// </summary>
        internal static bool AllAllow(GameObject gameObject, Func<CanvasGroup, bool> test)
        {
            for (var t = gameObject != null ? gameObject.transform : null; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!test(group))
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        stop = true;
                    }
                }
                if (stop)
                {
                    break;
                }
            }
            return true;
        }
    }
}
