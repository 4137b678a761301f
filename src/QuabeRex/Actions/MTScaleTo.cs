/*
 * Tweens the target's local scale from its value when the action starts to a fixed vector; the
 * one-float constructor sets all three axes to the same value.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Scales the target's local scale to a value.
    public class MTScaleTo : MTFiniteTimeAction
    {
        private readonly Vector3 _scale;

        public MTScaleTo(float duration, float scale) : this(duration, new Vector3(scale, scale, scale))
        {
        }

        public MTScaleTo(float duration, float x, float y, float z) : this(duration, new Vector3(x, y, z))
        {
        }

        public MTScaleTo(float duration, Vector3 scale) : base(duration)
        {
            _scale = scale;
        }

        public override MTActionState StartAction(GameObject target)
        {
            if (target == null) return new MTActionState(this, target);
            Transform transform = target.transform;
            // The start is read when the action starts, so each run lerps from wherever the scale
            // is at that moment to _scale.
            Vector3 start = transform.localScale;
            return new MTTweenState(this, target, time => transform.localScale = Vector3.Lerp(start, _scale, time));
        }
    }
}
