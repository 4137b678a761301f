// Stand-in for Unity's Rigidbody2D (UnityEngine): keeps its state; there is no physics here.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
    }
}
