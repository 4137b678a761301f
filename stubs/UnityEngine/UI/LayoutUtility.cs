// Stand-in for Unity's LayoutUtility (UnityEngine.UI): the min and preferred sizes of a rect from its Text (min 0,
// preferred as measured) and its LayoutGroup (padding around the largest active child); other rects have size 0.
namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis)
        {
            return GetSize(rect, axis, false);
        }

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return Mathf.Max(GetMinSize(rect, axis), GetSize(rect, axis, true));
        }

        private static float GetSize(RectTransform rect, int axis, bool preferred)
        {
            float size = 0f;
            if (rect == null)
                return size;
            foreach (Text text in rect.gameObject.GetComponents<Text>())
            {
                if (preferred && text.isActiveAndEnabled)
                    size = Mathf.Max(size, axis == 0 ? text.preferredWidth : text.preferredHeight);
            }
            foreach (LayoutGroup group in rect.gameObject.GetComponents<LayoutGroup>())
            {
                if (!group.isActiveAndEnabled)
                    continue;
                // Children are combined by taking the largest one on both axes. Unity's horizontal
                // and vertical groups add their children up along their own axis, with spacing. So
                // two 30-high children in a vertical group give 30 here.
                float children = 0f;
                for (int i = 0; i < rect.childCount; i++)
                {
                    RectTransform child = rect.GetChild(i) as RectTransform;
                    if (child != null && child.gameObject.activeInHierarchy)
                        children = Mathf.Max(children, preferred ? GetPreferredSize(child, axis) : GetMinSize(child, axis));
                }
                float padding = axis == 0 ? group.padding.left + group.padding.right : group.padding.top + group.padding.bottom;
                size = Mathf.Max(size, padding + children);
            }
            return size;
        }
    }
}
