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
        public int renderQueue { get; set; } = 2000;
        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value) { _props[name] = value; }
        public float GetFloat(string name) { return _props.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetInt(string name, int value) { _props[name] = value; }
        public int GetInt(string name) { return _props.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetColor(string name, Color value) { _props[name] = value; }
        public Color GetColor(string name) { return _props.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetTextureOffset(string name, Vector2 value) { _props[name + "_ST_offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { _props[name + "_ST_scale"] = value; }
        public bool HasProperty(string name) { return _props.ContainsKey(name); }
    }
}
