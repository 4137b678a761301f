using System;
using UnityEngine;

namespace QuabeRex.Actions
{
    /// The state of a simple action: each step hands the progress 0..1 to the action's update.
    internal class MTTweenState : MTActionState
    {
        private readonly Action<float> _update;

        public MTTweenState(MTAction action, GameObject target, Action<float> update) : base(action, target)
        {
            _update = update;
        }

        public override void Update(float time)
        {
            if (HasTarget && Target == null) return;
            if (_update != null) _update(time);
        }
    }
}
