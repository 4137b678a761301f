// Stand-in for Unity's BaseMeshEffect (UnityEngine.UI): a mesh modifier; no mesh is built here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        private Graphic _graphic;

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
