// Stand-in for Unity's IDragHandler (UnityEngine.EventSystems): called by the host's pointer input.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
