/*
 * An action with zero duration whose run destroys the target with no delay; Unity finishes the
 * destroy at the end of the frame.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Removes the target from the scene.
    public class MTRemoveSelf : MTFiniteTimeAction
    {
        public MTRemoveSelf() : base(0)
        {
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTInstantState(this, target, () =>
            {
                // A missing or already destroyed target is skipped.
                if (target != null) Object.Destroy(target);
            });
        }
    }
}
