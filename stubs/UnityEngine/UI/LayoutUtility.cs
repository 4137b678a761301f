// Stand-in for Unity's LayoutUtility (UnityEngine.UI): layout sizes are not computed here.
using System;

namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis)
        {
            throw new NotImplementedException();
        }

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            throw new NotImplementedException();
        }
    }
}
