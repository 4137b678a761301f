// Stand-in for Unity's Renderer (UnityEngine): draws nothing; keeps sorting, material and visibility state.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;
        private Material _sharedMaterial;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set { _sharedMaterial = value; _material = null; }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (_material == null)
                    _material = _sharedMaterial != null ? new Material(_sharedMaterial) : new Material((Shader)null);
                return _material;
            }
            set
            {
                _material = value;
                _sharedMaterial = value;
            }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }
}
