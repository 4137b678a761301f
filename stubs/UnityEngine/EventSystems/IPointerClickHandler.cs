// Stand-in for Unity's IPointerClickHandler (UnityEngine.EventSystems): called by the host's pointer input.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
