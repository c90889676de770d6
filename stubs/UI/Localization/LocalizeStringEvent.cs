// Stand-in for UnityEngine.Localization.Components.LocalizeStringEvent (Localization package, not rebuilt):
// nothing uses it; it keeps the namespace that scripts import.
namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
    }
}
