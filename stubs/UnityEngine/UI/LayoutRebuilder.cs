// Stand-in for Unity's LayoutRebuilder (UnityEngine.UI): there is no layout pass, so marking does nothing.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
