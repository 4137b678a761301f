// Stand-in for the Spine runtime's AnimationStateData (Spine): mix times kept as set.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationStateData
    {
        private readonly Dictionary<string, float> _mixes = new Dictionary<string, float>();

        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }

        public float DefaultMix { get; set; }

        public void SetMix(string fromName, string toName, float duration)
        {
            _mixes[fromName + "\n" + toName] = duration;
        }

        public float GetMix(string fromName, string toName)
        {
            float mix;
            return _mixes.TryGetValue(fromName + "\n" + toName, out mix) ? mix : DefaultMix;
        }
    }
}
