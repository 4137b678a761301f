/*
 * Extension methods that forward to the shared MTActionManager, which Instance creates on first
 * use. Several actions are wrapped in an MTSequence, while a single action is passed on as it is.
 * Component overloads act on the component's GameObject, and opacity goes through MTAlpha.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Runs and stops actions on a GameObject, or on the GameObject of a component.
    public static class MTActionExtension
    {
        /// <summary>
        /// The action starts at once, reading the target's current values, and the returned state
        /// can be passed to MTActionManager.StopAction to stop just this run.
        /// </summary>
        public static MTActionState RunAction(this GameObject target, MTAction action)
        {
            return MTActionManager.Instance.AddAction(action, target);
        }

        /// Runs the actions one after another.
        public static MTActionState RunActions(this GameObject target, params MTAction[] actions)
        {
            return target.RunAction(actions.Length == 1 ? actions[0] : new MTSequence(actions));
        }

        /// Runs the actions one after another, over and over until stopped.
        public static MTActionState RepeatForever(this GameObject target, params MTAction[] actions)
        {
            return target.RunAction(new MTRepeatForever(actions.Length == 1 ? actions[0] : new MTSequence(actions)));
        }

        /// <summary>
        /// Gives the first running state with this tag, or null.
        /// </summary>
        public static MTActionState GetActionState(this GameObject target, int tag)
        {
            return MTActionManager.Instance.GetActionState(target, tag);
        }

        /// <summary>
        /// Paused targets still count as running here, since HasActions does not check the pause
        /// set.
        /// </summary>
        public static bool IsRunning(this GameObject target)
        {
            return MTActionManager.Instance.HasActions(target);
        }

        /// <summary>
        /// Only the first running action with the tag is stopped.
        /// </summary>
        public static void StopAction(this GameObject target, int tag)
        {
            MTActionManager.Instance.RemoveActionByTag(target, tag);
        }

        public static void StopAllActions(this GameObject target)
        {
            MTActionManager.Instance.RemoveAllActionsFromTarget(target);
        }

        /// Makes the object fully transparent (a fade-in then shows it).
        public static void Hide(this GameObject target)
        {
            MTAlpha.Set(target, 0f);
        }

        /// <summary>
        /// A CanvasGroup on the object itself takes precedence; otherwise every child sprite and
        /// graphic is set.
        /// </summary>
        public static void setOpacity(this Component target, float opacity)
        {
            MTAlpha.Set(target.gameObject, opacity);
        }

        public static MTActionState RunAction(this Component target, MTAction action)
        {
            return target.gameObject.RunAction(action);
        }

        public static MTActionState RunActions(this Component target, params MTAction[] actions)
        {
            return target.gameObject.RunActions(actions);
        }

        public static void StopAction(this Component target, int tag)
        {
            target.gameObject.StopAction(tag);
        }
    }
}
