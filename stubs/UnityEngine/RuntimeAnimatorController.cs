// Stand-in for Unity's RuntimeAnimatorController (UnityEngine): an animator controller asset.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
