/*
 * Changes nothing and only lets its duration pass, using the base state.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    public class MTDelayTime : MTFiniteTimeAction
    {
        /// <summary>
        /// A negative duration becomes zero.
        /// </summary>
        public MTDelayTime(float duration) : base(duration)
        {
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTActionState(this, target);
        }
    }
}
