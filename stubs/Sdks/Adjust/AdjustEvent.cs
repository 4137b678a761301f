// Stand-in for the Adjust SDK's AdjustEvent (com.adjust.sdk): an event to track, which the stand-in drops.
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
        }
    }
}
