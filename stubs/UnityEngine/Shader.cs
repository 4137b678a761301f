// Stand-in for Unity's Shader (UnityEngine): a named shader asset.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
