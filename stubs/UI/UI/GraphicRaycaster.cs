// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity engine, not rebuilt): a canvas's UI objects are hit by the
// pointer only while their canvas has one; the player (UiPointer) checks for it, there is no real raycasting.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
