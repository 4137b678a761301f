// Stand-in for Unity's Outline (UnityEngine.UI): keeps the effect settings; draws nothing.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
