// Stand-in for Unity's AudioClip (UnityEngine): a sound asset by name; it holds no samples (a blank asset, see Placeholder).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
