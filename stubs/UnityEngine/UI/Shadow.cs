// Stand-in for Unity's Shadow (UnityEngine.UI): a mesh effect; draws nothing.
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }
}
