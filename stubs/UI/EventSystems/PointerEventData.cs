// Stand-in for UnityEngine.EventSystems BaseEventData, PointerEventData and RaycastResult (Unity engine, not rebuilt).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// This stub ignores the event system, while Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
