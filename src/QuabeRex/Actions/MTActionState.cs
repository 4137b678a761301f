/*
 * Step adds the frame time to Elapsed and passes Elapsed/Duration, clamped, to Update, which
 * subclasses override to apply the change. A zero duration always passes 1.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// One run of an action on a target: time accumulates by Step and Update receives the progress 0..1.
    public class MTActionState
    {
        /// <summary>
        /// IsDone stays false until the first Step, so even a zero-length action gets one Update.
        /// </summary>
        private bool _stepped;

        public MTActionState(MTAction action, GameObject target)
        {
            Action = action;
            Target = target;
            // ReferenceEquals records whether a target was given at all, so a target destroyed
            // later still counts, and the manager can drop its state.
            HasTarget = !ReferenceEquals(target, null);
            Duration = action.Duration;
        }

        public MTAction Action { get; private set; }

        public GameObject Target { get; private set; }

        public bool HasTarget { get; private set; }

        public int Tag { get { return Action.Tag; } }

        public float Duration { get; protected set; }

        public float Elapsed { get; protected set; }

        public virtual bool IsDone
        {
            get { return _stepped && Elapsed >= Duration; }
        }

        public virtual void Step(float dt)
        {
            _stepped = true;
            Elapsed += dt;
            // With Duration 0.5, Elapsed 0.2 gives 0.4, and Elapsed 0.6 is clamped to 1.
            Update(Duration > 0 ? Mathf.Clamp01(Elapsed / Duration) : 1f);
        }

        public virtual void Update(float time)
        {
        }

        public virtual void Stop()
        {
        }
    }
}
