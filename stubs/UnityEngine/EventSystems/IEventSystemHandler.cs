// Stand-in for Unity's IEventSystemHandler (UnityEngine.EventSystems): marker of event handlers.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
