using System;
using UnityEngine;

namespace QuabeRex.Actions
{
    /// The state of an instant action: its deed runs once, on the first step.
    internal class MTInstantState : MTActionState
    {
        private Action _deed;

        public MTInstantState(MTAction action, GameObject target, Action deed) : base(action, target)
        {
            _deed = deed;
        }

        public override void Update(float time)
        {
            Action deed = _deed;
            _deed = null;
            if (deed != null) deed();
        }
    }
}
