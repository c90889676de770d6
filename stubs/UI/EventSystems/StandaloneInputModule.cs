// Stand-in for UnityEngine.EventSystems.StandaloneInputModule (Unity engine, not rebuilt): the input module an
// EventSystem needs to send pointer events; the player's pointer (UiPointer) reaches the UI only while one is on.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : UIBehaviour
    {
    }
}
