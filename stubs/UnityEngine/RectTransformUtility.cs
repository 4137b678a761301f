// Stand-in for Unity's RectTransformUtility (UnityEngine): screen-to-rect mapping is not computed here.
using System;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            throw new NotImplementedException();
        }
    }
}
