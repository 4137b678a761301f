using UnityEngine;

namespace QuabeRex.Actions
{
    /// An action is a reusable description; running it on a target makes an MTActionState.
    public abstract class MTAction
    {
        public int Tag { get; set; } = -1;

        public virtual float Duration { get; protected set; }

        public abstract MTActionState StartAction(GameObject target);
    }
}
