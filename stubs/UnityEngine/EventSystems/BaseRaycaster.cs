// Stand-in for Unity's BaseRaycaster (UnityEngine.EventSystems): nothing is raycast here.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
