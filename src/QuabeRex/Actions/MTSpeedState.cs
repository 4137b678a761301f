/*
 * Steps an inner action's state with the time multiplied by Speed, which may change while it runs;
 * it is done when the inner one is.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    public class MTSpeedState : MTActionState
    {
        private readonly MTActionState _inner;

        public MTSpeedState(MTSpeed action, GameObject target, MTAction inner, float speed) : base(action, target)
        {
            _inner = inner.StartAction(target);
            Speed = speed;
        }

        public float Speed { get; set; }

        public override bool IsDone
        {
            get { return _inner.IsDone; }
        }

        public override void Step(float dt)
        {
            // At Speed 2, a 0.1 s step advances the inner state by 0.2 s.
            _inner.Step(dt * Speed);
        }

        public override void Stop()
        {
            _inner.Stop();
        }
    }
}
