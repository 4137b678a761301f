/*
 * When the action starts it captures the start position and copies the config's points, then each
 * Update evaluates the cubic curve at progress t.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Moves the target's local position along a cubic Bezier curve from where it is to BezierConfig.EndPosition.
    public class MTBezierTo : MTFiniteTimeAction
    {
        public MTBezierTo(float duration, MTBezierConfig config) : base(duration)
        {
            BezierConfig = config;
        }

        public MTBezierConfig BezierConfig { get; private set; }

        public override MTActionState StartAction(GameObject target)
        {
            // Without a target, a plain state only lets the duration pass.
            if (target == null) return new MTActionState(this, target);
            Transform transform = target.transform;
            Vector3 p0 = transform.localPosition;
            Vector3 p1 = BezierConfig.ControlPoint1;
            Vector3 p2 = BezierConfig.ControlPoint2;
            Vector3 p3 = BezierConfig.EndPosition;
            // The points are copied now, so later changes to BezierConfig do not bend a curve
            // already running.
            return new MTTweenState(this, target, t =>
            {
                float u = 1f - t;
                // t=0 gives p0 and t=1 gives p3; at t=0.5 the weights are 0.125, 0.375, 0.375 and
                // 0.125.
                transform.localPosition = p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
            });
        }
    }
}
