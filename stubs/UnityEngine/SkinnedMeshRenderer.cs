// Stand-in for Unity's SkinnedMeshRenderer (UnityEngine): keeps its mesh.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }
}
