// Stand-in for UnityEngine.UI.Selectable (Unity engine, not rebuilt).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Interactable, and no enabled CanvasGroup on it or above it forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && CanvasGroup.AllAllow(gameObject, g => g.interactable);
        }

        public virtual void Select()
        {
            if (EventSystem.current == null)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>A left press selects an interactable Selectable.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }
}
