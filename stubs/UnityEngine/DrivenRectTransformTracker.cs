// Stand-in for Unity's DrivenRectTransformTracker (UnityEngine): an editor aid; records nothing.
namespace UnityEngine
{
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
        }

        public void Clear()
        {
        }
    }
}
