// Stand-in for Unity's ILayoutController (UnityEngine.UI): a component that sets layout.
namespace UnityEngine.UI
{
    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }
}
