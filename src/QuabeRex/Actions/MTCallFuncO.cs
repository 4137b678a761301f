/*
 * An action with zero duration that wraps the function and its object in a closure for
 * MTInstantState; a null function is skipped.
 */
using System;
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Calls a function with the object given at construction.
    public class MTCallFuncO : MTFiniteTimeAction
    {
        private readonly Action<object> _func;
        private readonly object _obj;

        public MTCallFuncO(Action<object> func, object obj) : base(0)
        {
            _func = func;
            // The object is held as given, so the function sees its state at call time, not its
            // state at construction.
            _obj = obj;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new MTInstantState(this, target, () =>
            {
                if (_func != null) _func(_obj);
            });
        }
    }
}
