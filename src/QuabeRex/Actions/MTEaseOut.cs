/*
 * Keeps the inner action's duration and gives MTEaseState progress raised to 1/_rate.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Eases the inner action out: progress to the power 1/rate.
    public class MTEaseOut : MTFiniteTimeAction
    {
        private readonly MTAction _inner;
        private readonly float _rate;

        /// <summary>
        /// With rate 2, progress 0.25 becomes 0.5, so the motion starts fast and slows down.
        /// </summary>
        public MTEaseOut(MTAction inner, float rate) : base(inner.Duration)
        {
            _inner = inner;
            _rate = rate;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTEaseState(this, target, _inner, t => MTEaseMath.Out(t, _rate));
        }
    }
}
