// Stand-in for Unity's Physics (UnityEngine): no simulation; a ray hits the enabled colliders of the active objects
// on its way (their world bounds, as boxes), in the layers of its mask.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (RaycastHit hit in RaycastAll(ray, maxDistance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                    hitInfo = hit;
                found = true;
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in GameObject.AllGameObjects())
            {
                if (!go.activeInHierarchy || go._isAsset || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    // A ray that starts inside a collider's bounds hits it at distance 0 here;
                    // Unity does not report colliders that contain the ray's origin.
                    if (c.enabled && Enter(ray, c.bounds, out float distance, out Vector3 normal) && distance <= maxDistance)
                        hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance), normal = normal });
                }
            }
            return hits.ToArray();
        }

        // Where the ray enters the box (slab test): its distance and the face's normal; a ray starting inside enters at 0.
        private static bool Enter(Ray ray, Bounds box, out float distance, out Vector3 normal)
        {
            float near = 0f, far = float.PositiveInfinity;
            normal = -ray.direction;
            Vector3 o = ray.origin, d = ray.direction, lo = box.min, hi = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = Vector3.zero;
                    normal[axis] = d[axis] > 0f ? -1f : 1f;
                }
                far = Mathf.Min(far, t2);
                if (near > far)
                {
                    distance = 0f;
                    return false;
                }
            }
            distance = near;
            return true;
        }
    }
}
