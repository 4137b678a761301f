// Stand-in for Unity's Rigidbody2D (UnityEngine): keeps its state; there is no physics here.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
    }
}
