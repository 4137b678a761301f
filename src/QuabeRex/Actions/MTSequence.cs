/*
 * Chains actions on one target: its duration is the sum of theirs, and its state starts each
 * action only after the previous one reports done, stepping the current one with the frame's time.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Runs its actions one after another; an action starts on its target when the previous one ends.
    public class MTSequence : MTFiniteTimeAction
    {
        private readonly MTAction[] _actions;

        public MTSequence(params MTAction[] actions) : base(TotalDuration(actions))
        {
            _actions = actions;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new State(this, target);
        }

        private static float TotalDuration(MTAction[] actions)
        {
            float total = 0;
            foreach (MTAction action in actions)
            {
                total += action.Duration;
            }
            return total;
        }

        private class State : MTActionState
        {
            private readonly MTAction[] _actions;
            private int _index;
            private MTActionState _current;

            public State(MTSequence action, GameObject target) : base(action, target)
            {
                _actions = action._actions;
            }

            public override bool IsDone
            {
                // Done once the index passes the last action, so an empty sequence is done at
                // once.
                get { return _index >= _actions.Length; }
            }

            public override void Step(float dt)
            {
                Elapsed += dt;
                while (_index < _actions.Length)
                {
                    if (_current == null)
                    {
                        // Started lazily, so each action reads the target as the previous one left
                        // it: a scale-to after a scale-by starts from the scaled value.
                        _current = _actions[_index].StartAction(Target);
                    }
                    _current.Step(dt);
                    if (!_current.IsDone) return;
                    _current = null;
                    _index++;
                    // An action started in the same step gets zero time; the time the finished
                    // action did not use is not carried over.
                    dt = 0;
                }
            }

            public override void Stop()
            {
                if (_current != null)
                {
                    _current.Stop();
                }
            }
        }
    }
}
