// Stand-in for Unity's ILayoutSelfController (UnityEngine.UI): a component that sets its own rect.
namespace UnityEngine.UI
{
    public interface ILayoutSelfController : ILayoutController
    {
    }
}
