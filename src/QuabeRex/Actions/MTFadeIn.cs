/*
 * When the action starts it reads the current opacity, then each Update lerps it towards 1 through
 * MTAlpha.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Fades the target from its current opacity to fully opaque.
    public class MTFadeIn : MTFiniteTimeAction
    {
        public MTFadeIn(float duration) : base(duration)
        {
        }

        public override MTActionState StartAction(GameObject target)
        {
            // Without a target only time passes.
            if (target == null) return new MTActionState(this, target);
            float start = MTAlpha.Get(target);
            // A start of 0.2 at progress 0.5 gives opacity 0.6.
            return new MTTweenState(this, target, time => MTAlpha.Set(target, Mathf.Lerp(start, 1f, time)));
        }
    }
}
