/*
 * Captures the local position when the action starts and sets it each Update to start plus delta
 * times progress. This overwrites any other move made in the meantime.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Moves the target's local position by an offset.
    public class MTMoveBy : MTFiniteTimeAction
    {
        private readonly Vector3 _delta;

        public MTMoveBy(float duration, Vector3 delta) : base(duration)
        {
            _delta = delta;
        }

        public override MTActionState StartAction(GameObject target)
        {
            // Without a target only time passes.
            if (target == null) return new MTActionState(this, target);
            Transform transform = target.transform;
            Vector3 start = transform.localPosition;
            // A delta of (4,0,0) at progress 0.5 moves the object 2 units along x.
            return new MTTweenState(this, target, time => transform.localPosition = start + _delta * time);
        }
    }
}
