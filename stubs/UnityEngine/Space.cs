// Stand-in for Unity's Space (UnityEngine): the coordinate space of Transform.Translate/Rotate.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
