// Stand-in for Unity's Texture (UnityEngine): a sized image asset.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public int anisoLevel { get; set; } = 1;
    }
}
