/*
 * Runs several actions on one target at once: its duration is the longest of theirs, all inner
 * states start together when it starts, and each step passes the same time to every one not yet
 * done.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Runs its actions together; done when the longest one ends.
    public class MTSpawn : MTFiniteTimeAction
    {
        private readonly MTAction[] _actions;

        public MTSpawn(params MTAction[] actions) : base(LongestDuration(actions))
        {
            _actions = actions;
        }

        public override MTActionState StartAction(GameObject target)
        {
            return new State(this, target);
        }

        private static float LongestDuration(MTAction[] actions)
        {
            float longest = 0;
            foreach (MTAction action in actions)
            {
                if (action.Duration > longest) longest = action.Duration;
            }
            return longest;
        }

        private class State : MTActionState
        {
            private readonly MTActionState[] _states;
            /// <summary>
            /// Keeps IsDone false until the first step, so even an empty spawn finishes only after
            /// it has been stepped once.
            /// </summary>
            private bool _stepped;

            public State(MTSpawn action, GameObject target) : base(action, target)
            {
                _states = new MTActionState[action._actions.Length];
                for (int i = 0; i < _states.Length; i++)
                {
                    // All the inner actions start here, so each reads the target's state before
                    // any sibling has changed it.
                    _states[i] = action._actions[i].StartAction(target);
                }
            }

            public override bool IsDone
            {
                get
                {
                    if (!_stepped) return false;
                    foreach (MTActionState state in _states)
                    {
                        if (!state.IsDone) return false;
                    }
                    return true;
                }
            }

            public override void Step(float dt)
            {
                _stepped = true;
                Elapsed += dt;
                foreach (MTActionState state in _states)
                {
                    // Finished states are skipped, so a short action is not stepped past its end
                    // while longer ones run on.
                    if (!state.IsDone) state.Step(dt);
                }
            }

            public override void Stop()
            {
                foreach (MTActionState state in _states)
                {
                    // Stop reaches every inner state, finished ones included.
                    state.Stop();
                }
            }
        }
    }
}
