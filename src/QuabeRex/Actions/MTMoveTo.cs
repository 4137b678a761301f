/*
 * When the action starts it reads the start in the same space it will write, world or local, then
 * lerps towards the fixed position with progress.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Moves the target to a position: its local position, or its world position when isWorld.
    public class MTMoveTo : MTFiniteTimeAction
    {
        private readonly Vector3 _position;
        private readonly bool _isWorld;

        public MTMoveTo(float duration, Vector3 position, bool isWorld = false) : base(duration)
        {
            _position = position;
            _isWorld = isWorld;
        }

        public override MTActionState StartAction(GameObject target)
        {
            // Without a target only time passes.
            if (target == null) return new MTActionState(this, target);
            Transform transform = target.transform;
            // Reading and writing in the same space keeps a parent's offset from making the object
            // jump on the first frame.
            Vector3 start = _isWorld ? transform.position : transform.localPosition;
            return new MTTweenState(this, target, time =>
            {
                // From (0,0,0) to (10,0,0), progress 0.3 gives (3,0,0).
                Vector3 position = Vector3.Lerp(start, _position, time);
                if (_isWorld)
                {
                    transform.position = position;
                }
                else
                {
                    transform.localPosition = position;
                }
            });
        }
    }
}
