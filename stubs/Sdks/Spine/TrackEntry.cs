// Stand-in for the Spine runtime's TrackEntry (Spine): one animation playing on a track.
namespace Spine
{
    public class TrackEntry
    {
        public Animation animation;

        internal bool started;
        internal bool completed;

        public TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            this.animation = animation;
            Loop = loop;
            TimeScale = 1f;
        }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        public Animation Animation { get { return animation; } }

        public int TrackIndex { get; private set; }

        public bool Loop { get; set; }

        public float Delay { get; set; }

        public float TrackTime { get; set; }

        public float TimeScale { get; set; }

        public TrackEntry Next { get; set; }

        public float AnimationTime
        {
            get
            {
                // Spine measures this between the entry's AnimationStart and AnimationEnd; this
                // stub always uses the animation's whole duration from zero.
                float duration = animation.duration;
                if (Loop && duration > 0)
                {
                    return TrackTime % duration;
                }
                return TrackTime < duration ? TrackTime : duration;
            }
        }

        internal void OnStart()
        {
            if (Start != null) Start(this);
        }

        internal void OnEnd()
        {
            if (End != null) End(this);
        }

        internal void OnComplete()
        {
            if (Complete != null) Complete(this);
        }

        internal void OnEvent(Event e)
        {
            if (Event != null) Event(this, e);
        }
    }
}
