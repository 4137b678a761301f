using System;
using UnityEngine;

namespace QuabeRex.Actions
{
    /// The state of an eased action: its own time, eased, drives the inner action's progress.
    internal class MTEaseState : MTActionState
    {
        private readonly MTActionState _inner;
        private readonly Func<float, float> _ease;

        public MTEaseState(MTAction action, GameObject target, MTAction inner, Func<float, float> ease) : base(action, target)
        {
            _inner = inner.StartAction(target);
            _ease = ease;
        }

        public override void Update(float time)
        {
            _inner.Update(_ease(time));
        }

        public override void Stop()
        {
            _inner.Stop();
        }
    }
}
