// Stand-in for Unity's IPointerDownHandler (UnityEngine.EventSystems): called by the host's pointer input.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
