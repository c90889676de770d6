// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine, not rebuilt).
// There is no real raycasting: the player says which UI object is under the pointer (pointerOverObject).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        /// <summary>Host hook: the UI object under the player's pointer, or null when the pointer is not on the UI.</summary>
        internal static GameObject pointerOverObject;

        /// <summary>The last enabled EventSystem.</summary>
        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(e => e == null);
                return s_EventSystems.Count > 0 ? s_EventSystems[s_EventSystems.Count - 1] : null;
            }
            set
            {
                s_EventSystems.Remove(value);
                if (value != null)
                {
                    s_EventSystems.Add(value);
                }
            }
        }

        [field: System.NonSerialized]
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        public bool IsPointerOverGameObject()
        {
            return PointerOverUI() != null;
        }

        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var over = PointerOverUI();
            if (over != null)
            {
                raycastResults.Add(new RaycastResult { gameObject = over });
            }
        }

        protected virtual void OnEnable()
        {
            current = this;
        }

        protected virtual void OnDisable()
        {
            s_EventSystems.Remove(this);
        }

        private static GameObject PointerOverUI()
        {
            var over = pointerOverObject;
            return over != null && over.activeInHierarchy ? over : null;
        }
    }
}
