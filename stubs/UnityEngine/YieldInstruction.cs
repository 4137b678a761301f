// Stand-in for Unity's YieldInstruction (UnityEngine): base of what a coroutine may wait on.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
