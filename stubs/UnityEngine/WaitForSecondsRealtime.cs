// Stand-in for Unity's WaitForSecondsRealtime (UnityEngine): a coroutine waits this many unscaled seconds.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _waitUntil;

        public WaitForSecondsRealtime(float time)
        {
            _waitUntil = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < _waitUntil; }
        }
    }
}
