// Stand-in for Unity's RaycastHit (UnityEngine).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// Settable here; read-only in Unity.
        /// </summary>
        public Collider collider { get; set; }
    }
}
