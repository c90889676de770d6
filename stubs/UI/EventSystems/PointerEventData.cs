// Stand-in for UnityEngine.EventSystems BaseEventData, PointerEventData and RaycastResult (Unity engine, not rebuilt).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return eventSystem != null ? eventSystem.currentSelectedGameObject : null; }
            set
            {
                if (eventSystem != null)
                {
                    eventSystem.SetSelectedGameObject(value);
                }
            }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public InputButton button { get; set; }

        public int clickCount { get; set; }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }

        public float distance;

        public int index;

        public Vector2 screenPosition;

        public bool isValid
        {
            get { return gameObject != null; }
        }
    }
}
