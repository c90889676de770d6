// Stand-in for UnityEngine.EventSystems.UIBehaviour, the base of Unity's UI components (Unity engine, not rebuilt).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
