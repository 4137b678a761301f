// Stand-in for Unity's IBeginDragHandler (UnityEngine.EventSystems): called by the host's pointer input.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
