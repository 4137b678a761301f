// Stand-in for Unity's Collider (UnityEngine): keeps its state; its world bounds are what Physics' rays hit.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }
}
