// Stand-in for the Spine-Unity runtime's SkeletonRenderer (Spine.Unity): builds the skeleton, draws nothing.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;

        [NonSerialized] public bool valid;
        [NonSerialized] public Skeleton skeleton;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            skeleton = NewSkeleton(ref skeletonDataAsset, initialSkinName);
            valid = true;
        }

        // What SkeletonRenderer and SkeletonGraphic build from their settings: the skeleton (a blank data asset when
        // none is set) and its animation state, playing the starting animation if any.
        internal static Skeleton NewSkeleton(ref SkeletonDataAsset dataAsset, string skinName)
        {
            if (dataAsset == null)
            {
                dataAsset = new SkeletonDataAsset();
            }
            Skeleton result = new Skeleton(dataAsset.GetSkeletonData(false));
            if (!string.IsNullOrEmpty(skinName))
            {
                result.SetSkin(skinName);
            }
            return result;
        }

        internal static AnimationState NewState(Skeleton skeleton, string animationName, bool loop)
        {
            AnimationState result = new AnimationState(new AnimationStateData(skeleton.Data));
            if (!string.IsNullOrEmpty(animationName))
            {
                result.SetAnimation(0, animationName, loop);
            }
            return result;
        }

        public virtual void LateUpdate()
        {
        }
    }
}
