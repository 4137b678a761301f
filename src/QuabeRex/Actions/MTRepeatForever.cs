/*
 * Its state starts a fresh inner state on the step after the last one finished, so each round
 * reads the target's values anew. Because it never reports done, only removal ends it.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Restarts its action each time it ends, until stopped.
    public class MTRepeatForever : MTAction
    {
        private readonly MTAction _inner;

        public MTRepeatForever(MTAction inner)
        {
            _inner = inner;
            // An infinite duration marks it as having no end.
            Duration = float.PositiveInfinity;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new State(this, target);
        }

        private class State : MTActionState
        {
            private readonly MTAction _inner;
            private MTActionState _current;

            public State(MTRepeatForever action, GameObject target) : base(action, target)
            {
                _inner = action._inner;
            }

            public override bool IsDone
            {
                get { return false; }
            }

            public override void Step(float dt)
            {
                if (_current == null)
                {
                    // Each round starts on a Step, with the outer target, so start values are read
                    // then.
                    _current = _inner.StartAction(Target);
                }
                // Time left over in the frame a round ends is not carried into the next round.
                _current.Step(dt);
                if (_current.IsDone)
                {
                    // Clearing _current makes the next Step begin a new round.
                    _current = null;
                }
            }

            public override void Stop()
            {
                // Only the round in progress is stopped.
                if (_current != null)
                {
                    _current.Stop();
                }
            }
        }
    }
}
