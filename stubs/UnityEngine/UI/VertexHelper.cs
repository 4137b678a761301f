// Stand-in for Unity's VertexHelper (UnityEngine.UI): a list of UI vertices.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        /// <summary>
        /// Unlike Unity, nothing adds vertices here, so this stays empty.
        /// </summary>
        private readonly List<UIVertex> _vertices = new List<UIVertex>();

        public int currentVertCount
        {
            get { return _vertices.Count; }
        }

        public void Clear()
        {
            _vertices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = _vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            _vertices[i] = vertex;
        }
    }
}
