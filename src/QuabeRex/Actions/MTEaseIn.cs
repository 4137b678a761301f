/*
 * Keeps the inner action's duration and gives MTEaseState progress raised to _rate.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Eases the inner action in: progress to the power rate.
    public class MTEaseIn : MTFiniteTimeAction
    {
        private readonly MTAction _inner;
        private readonly float _rate;

        /// <summary>
        /// With rate 2 at half time the inner action is a quarter done, so values above 1 start
        /// slowly.
        /// </summary>
        public MTEaseIn(MTAction inner, float rate) : base(inner.Duration)
        {
            _inner = inner;
            _rate = rate;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTEaseState(this, target, _inner, t => MTEaseMath.In(t, _rate));
        }
    }
}
