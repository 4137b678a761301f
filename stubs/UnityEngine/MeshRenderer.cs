// Stand-in for Unity's MeshRenderer (UnityEngine): draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
