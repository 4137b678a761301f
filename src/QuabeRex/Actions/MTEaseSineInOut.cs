using UnityEngine;

namespace QuabeRex.Actions
{
    /// Eases the inner action in and out along a sine.
    public class MTEaseSineInOut : MTFiniteTimeAction
    {
        private readonly MTAction _inner;

        public MTEaseSineInOut(MTAction inner) : base(inner.Duration)
        {
            _inner = inner;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTEaseState(this, target, _inner, t => MTEaseMath.SineInOut(t));
        }
    }
}
