// Stand-in for Unity's IEndDragHandler (UnityEngine.EventSystems): called by the host's pointer input.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
