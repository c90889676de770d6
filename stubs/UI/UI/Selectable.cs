// Stand-in for UnityEngine.UI.Selectable (Unity engine, not rebuilt).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;

        /// <summary>Interactable, and no enabled CanvasGroup on it or above it forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            return interactable && CanvasGroup.AllAllow(gameObject, g => g.interactable);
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
            // No navigation mode check here; Unity skips selecting when navigation is None.
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }
}
