/*
 * Captures the local Euler angles when the action starts, works out the shortest delta for each
 * axis, and adds delta times progress on each Update.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Turns the target's local rotation to the given Euler angles, each angle the short way round.
    public class MTRotateTo : MTFiniteTimeAction
    {
        private readonly Vector3 _angles;

        public MTRotateTo(float duration, float x, float y, float z) : base(duration)
        {
            _angles = new Vector3(x, y, z);
        }

        public MTRotateTo(float duration, Quaternion rotation) : base(duration)
        {
            // The quaternion is turned into Euler angles once, here.
            _angles = rotation.eulerAngles;
        }

        public override MTActionState StartAction(GameObject target)
        {
            // Without a target only time passes.
            if (target == null) return new MTActionState(this, target);
            Transform transform = target.transform;
            Vector3 start = transform.localEulerAngles;
            Vector3 delta = new Vector3(ShortAngle(_angles.x - start.x), ShortAngle(_angles.y - start.y), ShortAngle(_angles.z - start.z));
            return new MTTweenState(this, target, time => transform.localEulerAngles = start + delta * time);
        }

        private static float ShortAngle(float angle)
        {
            // From 350 to 10, the raw delta of -340 stays -340 after %, then +360 gives 20, so it
            // turns 20 degrees forward.
            angle %= 360f;
            // A delta of 190 becomes -170; results always lie between -180 and 180.
            if (angle > 180f) angle -= 360f;
            if (angle < -180f) angle += 360f;
            return angle;
        }
    }
}
