// Stand-in for the Spine runtime's AnimationState (Spine): tracks play by time and fire Start/Complete/End.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
            TimeScale = 1f;
        }

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;
        /// <summary>
        /// Never raised here, as these animations carry no event keys; Spine raises it for each
        /// event key an animation passes.
        /// </summary>
        public event TrackEntryEventDelegate Event;

        public AnimationStateData Data { get; private set; }

        public float TimeScale { get; set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, FindAnimation(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(trackIndex, FindAnimation(animationName), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.Delay = delay > 0 ? delay : 0;
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            // Unlike Spine, a delay of zero or less counts only the last entry's duration, with no
            // mix time taken off and no wait for a looping entry's current loop to end.
            entry.Delay = delay <= 0 ? delay + last.animation.duration : delay;
            if (entry.Delay < 0) entry.Delay = 0;
            last.Next = entry;
            return entry;
        }

        /// <summary>
        /// Ignores mixDuration and clears at once, where Spine mixes each track out to an empty
        /// animation over that time.
        /// </summary>
        public void SetEmptyAnimations(float mixDuration)
        {
            ClearTracks();
        }

        public void ClearTracks()
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                ClearTrack(i);
            }
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            _tracks[trackIndex] = null;
            FireEnd(current);
        }

        public void ResetComplete()
        {
            Complete = null;
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry entry = _tracks[i];
                if (entry == null) continue;
                // Start fires on the first Update, not as the entry is set as in Spine.
                if (!entry.started)
                {
                    entry.started = true;
                    FireStart(entry);
                    if (_tracks[i] != entry) continue;
                }

                float previous = entry.TrackTime;
                entry.TrackTime += delta * entry.TimeScale;
                float duration = entry.animation.duration;
                bool complete;
                if (entry.Loop && duration > 0)
                {
                    complete = (int)(entry.TrackTime / duration) > (int)(previous / duration);
                }
                else
                {
                    complete = !entry.completed && entry.TrackTime >= duration;
                }
                if (complete)
                {
                    entry.completed = true;
                    FireComplete(entry);
                    if (_tracks[i] != entry) continue;
                }

                TrackEntry next = entry.Next;
                if (next != null && entry.TrackTime >= next.Delay)
                {
                    next.TrackTime = entry.TrackTime - next.Delay;
                    _tracks[i] = next;
                    FireEnd(entry);
                }
            }
        }

        private Animation FindAnimation(string animationName)
        {
            SkeletonData skeletonData = Data != null ? Data.SkeletonData : null;
            if (skeletonData != null)
            {
                return skeletonData.FindAnimation(animationName);
            }
            return new Animation(animationName, SkeletonData.DefaultAnimationDuration);
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            TrackEntry current = _tracks[trackIndex];
            _tracks[trackIndex] = entry;
            if (current != null)
            {
                FireEnd(current);
            }
        }

        private void FireStart(TrackEntry entry)
        {
            entry.OnStart();
            if (Start != null) Start(entry);
        }

        private void FireComplete(TrackEntry entry)
        {
            entry.OnComplete();
            if (Complete != null) Complete(entry);
        }

        private void FireEnd(TrackEntry entry)
        {
            entry.OnEnd();
            if (End != null) End(entry);
        }
    }
}
