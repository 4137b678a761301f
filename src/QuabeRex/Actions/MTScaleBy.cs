/*
 * Tweens the target's local scale from its value when the action starts to that value times a
 * factor.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Multiplies the target's local scale by a factor.
    public class MTScaleBy : MTFiniteTimeAction
    {
        private readonly float _factor;

        public MTScaleBy(float duration, float factor) : base(duration)
        {
            _factor = factor;
        }

        public override MTActionState StartAction(GameObject target)
        {
            if (target == null) return new MTActionState(this, target);
            Transform transform = target.transform;
            // The start is read when the action starts: a scale of 2 with factor 1.5 tweens from 2
            // to 3, and running it again tweens from 3 to 4.5.
            Vector3 start = transform.localScale;
            Vector3 end = start * _factor;
            return new MTTweenState(this, target, time => transform.localScale = Vector3.Lerp(start, end, time));
        }
    }
}
