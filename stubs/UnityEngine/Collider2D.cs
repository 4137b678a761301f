// Stand-in for Unity's Collider2D (UnityEngine): keeps its state; there is no physics here.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }
    }
}
