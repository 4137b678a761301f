/*
 * Tweens a RectTransform's anchoredPosition from its value when the action starts to a fixed
 * point.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Moves the target RectTransform's anchoredPosition to a value.
    public class MTUIAnchorPositionChangeTo : MTFiniteTimeAction
    {
        private readonly Vector2 _position;

        public MTUIAnchorPositionChangeTo(float duration, Vector2 position) : base(duration)
        {
            _position = position;
        }

        public override MTActionState StartAction(GameObject target)
        {
            // A null target, or one without a RectTransform, gets a plain MTActionState, so
            // nothing is moved.
            RectTransform rect = target == null ? null : target.GetComponent<RectTransform>();
            if (rect == null) return new MTActionState(this, target);
            // The start is read when the action starts, so each run lerps from the position at
            // that moment.
            Vector2 start = rect.anchoredPosition;
            return new MTTweenState(this, target, time => rect.anchoredPosition = Vector2.Lerp(start, _position, time));
        }
    }
}
