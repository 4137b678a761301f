// Stand-in for Unity's MeshFilter (UnityEngine): holds a mesh.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            // Returns sharedMesh itself here and leaves sharedMesh unset; Unity's getter makes and
            // assigns a copy.
            get
            {
                if (_mesh == null)
                    _mesh = sharedMesh ?? new Mesh();
                return _mesh;
            }
            set
            {
                _mesh = value;
                sharedMesh = value;
            }
        }
    }
}
