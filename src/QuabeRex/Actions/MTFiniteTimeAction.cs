/*
 * Base for actions with a set duration; a negative duration is clamped to zero.
 */
namespace QuabeRex.Actions
{
    public abstract class MTFiniteTimeAction : MTAction
    {
        protected MTFiniteTimeAction(float duration)
        {
            Duration = duration < 0 ? 0 : duration;
        }
    }
}
