/*
 * An action with zero duration whose run hands the stored function to MTInstantState.
 */
using System;
using UnityEngine;

namespace QuabeRex.Actions
{
    public class MTCallFunc : MTFiniteTimeAction
    {
        private readonly Action _func;

        /// <summary>
        /// base(0) gives it zero duration.
        /// </summary>
        public MTCallFunc(Action func) : base(0)
        {
            _func = func;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTInstantState(this, target, _func);
        }
    }
}
