// Stand-in for Unity's GraphicRaycaster (UnityEngine.UI): casts nothing; the host delivers input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
