/*
 * Wraps an inner action, keeps its duration, and gives MTEaseState the ExponentialOut curve to
 * reshape progress.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Eases the inner action out exponentially.
    public class MTEaseExponentialOut : MTFiniteTimeAction
    {
        private readonly MTAction _inner;

        /// <summary>
        /// inner must not be null, since its Duration is read here.
        /// </summary>
        public MTEaseExponentialOut(MTAction inner) : base(inner.Duration)
        {
            _inner = inner;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTEaseState(this, target, _inner, t => MTEaseMath.ExponentialOut(t));
        }
    }
}
