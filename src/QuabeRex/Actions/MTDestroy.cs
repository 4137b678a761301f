/*
 * An action with zero duration whose run asks Unity to destroy the target after the delay, so the
 * action can end before the object is gone.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Destroys the target, after delay seconds.
    public class MTDestroy : MTFiniteTimeAction
    {
        private readonly float _delay;

        public MTDestroy(float delay = 0f) : base(0)
        {
            _delay = delay;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTInstantState(this, target, () =>
            {
                // A missing or already destroyed target is skipped.
                if (target != null) Object.Destroy(target, _delay);
            });
        }
    }
}
