// Stand-in for Unity's Graphic (UnityEngine.UI): keeps colour and material; builds and draws no mesh.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private Material _material;
        private RectTransform _rectTransform;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual Material material
        {
            // This gives null when no material is set; Unity's Graphic falls back to its default
            // material instead.
            get { return _material; }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (ReferenceEquals(_rectTransform, null))
                    _rectTransform = GetComponent<RectTransform>();
                return _rectTransform;
            }
        }

        protected bool useLegacyMeshGeneration { get; set; }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        protected virtual void OnPopulateMesh(Mesh m)
        {
        }

        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }
    }
}
