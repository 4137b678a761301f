// Stand-in for Unity's Material (UnityEngine): keeps the properties that scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> _props = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            renderQueue = source.renderQueue;
            mainTexture = source.mainTexture;
            foreach (KeyValuePair<string, object> p in source._props)
                _props[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Starts at a fixed 2000 here, whereas Unity reports the shader's queue unless one is set.
        /// </summary>
        public int renderQueue { get; set; } = 2000;
        public Texture mainTexture { get; set; }

        public void SetInt(string name, int value) { _props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { _props[name + "_ST_offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { _props[name + "_ST_scale"] = value; }
    }
}
