// Host side of the EventSystems stand-in (not part of Unity): the player's pointer on the UI. It sends the
// pointer events as Unity's input module does: enter/exit along the hierarchy, down, up and click to the first
// object up the hierarchy that handles them, and the selection change of a press.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static class UiPointer
    {
        private static GameObject s_Entered;

        /// <summary>Active in hierarchy, no enabled CanvasGroup on it or above it stops raycasts, and the pointer
        /// is processed: an enabled input module on the EventSystem, a GraphicRaycaster on the object's canvas.</summary>
        public static bool CanReceivePointer(GameObject target)
        {
            return target != null && target.activeInHierarchy && CanvasGroup.AllAllow(target, g => g.blocksRaycasts)
                && IsOn(EventSystem.current != null ? EventSystem.current.GetComponent<StandaloneInputModule>() : null)
                && IsOn(CanvasOf(target)?.GetComponent<GraphicRaycaster>());
        }

        private static bool IsOn(Behaviour b) => b != null && b.isActiveAndEnabled;

        /// <summary>The nearest Canvas on the object or above it.</summary>
        private static Canvas CanvasOf(GameObject target)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null)
                {
                    return canvas;
                }
            }
            return null;
        }

        /// <summary>Moves the pointer onto a UI object (null: off the UI, e.g. onto the map): exit and enter events.</summary>
        public static void Hover(GameObject target)
        {
            EventSystem.pointerOverObject = target;
            var data = NewData(PointerEventData.InputButton.Left);
            var old = s_Entered;
            if (old == target && old != null)
            {
                return;
            }
            var common = CommonRoot(old, target);
            for (var t = old != null ? old.transform : null; t != null; t = t.parent)
            {
                if (common != null && t == common)
                {
                    break;
                }
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            }
            s_Entered = target;
            for (var t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                if (common != null && t == common)
                {
                    break;
                }
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            }
        }

        /// <summary>
        /// A click with the button on a UI object (null: a click off the UI, which only clears the selection):
        /// the pointer moves onto it, then pointer down, up and click; a left click on a Button invokes onClick.
        /// </summary>
        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            Hover(target);
            var data = NewData(button);
            var system = EventSystem.current;
            if (system != null && HandlerObject<Selectable>(target) != system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(null);
            }
            if (target == null)
            {
                return;
            }
            var pressed = HandlerObject<IPointerDownHandler>(target);
            Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            if (pressed == null)
            {
                pressed = HandlerObject<IPointerClickHandler>(target);
            }
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (pressed != null && pressed == HandlerObject<IPointerClickHandler>(target))
            {
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
        }

        private static PointerEventData NewData(PointerEventData.InputButton button)
        {
            return new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition,
                button = button,
            };
        }

        /// <summary>The first object from target upwards with an active, enabled component of type T.</summary>
        private static GameObject HandlerObject<T>(GameObject target) where T : class
        {
            for (var t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                foreach (var c in t.GetComponents<T>())
                {
                    if (ShouldSend(c))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls every active, enabled T on the object; what a handler throws is logged, as Unity does.</summary>
        private static void Execute<T>(GameObject target, Action<T> call) where T : class
        {
            if (target == null)
            {
                return;
            }
            foreach (var c in target.GetComponents<T>())
            {
                if (!ShouldSend(c))
                {
                    continue;
                }
                try
                {
                    call(c);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }

        private static bool ShouldSend(object component)
        {
            return !(component is Behaviour b) || b.isActiveAndEnabled;
        }

        private static Transform CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (var ta = a.transform; ta != null; ta = ta.parent)
            {
                for (var tb = b.transform; tb != null; tb = tb.parent)
                {
                    if (ta == tb)
                    {
                        return ta;
                    }
                }
            }
            return null;
        }
    }
}
