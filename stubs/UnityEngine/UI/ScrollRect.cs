// Stand-in for Unity's ScrollRect (UnityEngine.UI): keeps the scroll settings and position; moves nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public float verticalNormalizedPosition { get; set; }
    }
}
