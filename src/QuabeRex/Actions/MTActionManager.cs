/*
 * Keeps the running action states and a set of paused targets. Instance creates a GameObject that
 * survives scene loads, on first access. Actions are added already started, stepped in Update with
 * Time.deltaTime, and removed when done, when stopped, or when their target has been destroyed.
 * Stop is called on a state only when it is removed through RemoveAction, not when Update drops
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Steps every running action once a frame; an action ends when it is done, stopped, or its target is destroyed.
    public class MTActionManager : MonoBehaviour
    {
        private static MTActionManager _instance;

        private readonly List<MTActionState> _running = new List<MTActionState>();
        private readonly HashSet<GameObject> _paused = new HashSet<GameObject>();

        public static MTActionManager Instance
        {
            get
            {
                // Unity's == is also true for a destroyed manager, so a destroyed one is replaced
                // by a new one.
                if (_instance == null)
                {
                    GameObject go = new GameObject("MTActionManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MTActionManager>();
                }
                return _instance;
            }
        }

        /// Runs the actions one after another with no target.
        public static MTActionState RunActions(params MTAction[] actions)
        {
            return Instance.AddAction(actions.Length == 1 ? actions[0] : new MTSequence(actions), null);
        }

        public static void StopAction(MTActionState state)
        {
            // With no manager there is nothing to stop, and checking _instance avoids creating
            // one.
            if (state == null || _instance == null) return;
            _instance.RemoveAction(state);
        }

        public MTActionState AddAction(MTAction action, GameObject target)
        {
            // StartAction runs now, so tweens capture their start values when added, not on their
            // first step.
            MTActionState state = action.StartAction(target);
            _running.Add(state);
            return state;
        }

        public void RemoveAction(MTActionState state)
        {
            // Stop runs only if the state was still listed, so removing a state twice stops it
            // once.
            if (_running.Remove(state))
            {
                state.Stop();
            }
        }

        public void RemoveActionByTag(GameObject target, int tag)
        {
            MTActionState state = GetActionState(target, tag);
            if (state != null) RemoveAction(state);
        }

        public void RemoveAllActionsFromTarget(GameObject target)
        {
            // The copy is needed because RemoveAction changes _running during the loop.
            foreach (MTActionState state in _running.ToArray())
            {
                // HasTarget keeps targetless states from matching when a null target is passed.
                if (state.Target == target && state.HasTarget) RemoveAction(state);
            }
        }

        public void RemoveAllActions()
        {
            foreach (MTActionState state in _running.ToArray())
            {
                RemoveAction(state);
            }
            _paused.Clear();
        }

        public MTActionState GetActionState(GameObject target, int tag)
        {
            foreach (MTActionState state in _running)
            {
                if (state.HasTarget && state.Target == target && state.Tag == tag) return state;
            }
            return null;
        }

        public bool HasActions(GameObject target)
        {
            foreach (MTActionState state in _running)
            {
                if (state.HasTarget && state.Target == target) return true;
            }
            return false;
        }

        /// <summary>
        /// The set holds each target once, so one ResumeTarget undoes any number of pauses.
        /// </summary>
        public void PauseTarget(GameObject target)
        {
            _paused.Add(target);
        }

        public void ResumeTarget(GameObject target)
        {
            _paused.Remove(target);
        }

        public void Update()
        {
            float dt = Time.deltaTime;
            // The loop walks a snapshot, because stepping can start or stop actions, and states
            // removed earlier in this frame are skipped.
            foreach (MTActionState state in _running.ToArray())
            {
                if (!_running.Contains(state)) continue;
                if (state.HasTarget)
                {
                    // Unity's == is true here for a target destroyed after the action began, and
                    // such a state is dropped without Stop.
                    if (state.Target == null)
                    {
                        _running.Remove(state);
                        continue;
                    }
                    // A paused state gets no time this frame; the time is not saved up for later.
                    if (_paused.Contains(state.Target)) continue;
                }
                // Actions with no target are always stepped.
                state.Step(dt);
                if (state.IsDone)
                {
                    _running.Remove(state);
                }
            }
        }
    }
}
