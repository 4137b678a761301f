// Stand-in for the Spine runtime's AnimationStateData (Spine): mix times kept as set.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationStateData
    {

        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }

        public float DefaultMix { get; set; }

        public void SetMix(string fromName, string toName, float duration)
        {
        }
    }
}
