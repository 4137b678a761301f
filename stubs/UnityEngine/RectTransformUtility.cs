// Stand-in for Unity's RectTransformUtility (UnityEngine): a screen point to a rect's local point, through the camera
// (or straight along z with no camera, as for an overlay canvas) onto the rect's plane.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = rect.rotation * Vector3.back;
            float along = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(along, 0f))
                return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / along;
            if (distance <= 0f)
                return false;
            localPoint = rect.InverseTransformPoint(ray.GetPoint(distance));
            return true;
        }
    }
}
