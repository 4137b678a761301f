// Stand-in for Unity's Font (UnityEngine): a font asset; glyphs are not loaded.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
