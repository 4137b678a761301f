using UnityEngine;

namespace QuabeRex.Actions
{
    /// Runs the inner action with its time scaled by speed (changeable through MTSpeedState.Speed).
    public class MTSpeed : MTAction
    {
        private readonly MTAction _inner;
        private readonly float _speed;

        public MTSpeed(MTAction inner, float speed)
        {
            _inner = inner;
            _speed = speed;
            Duration = speed > 0 ? inner.Duration / speed : inner.Duration;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTSpeedState(this, target, _inner, _speed);
        }
    }
}
