// Stand-in for the Spine-Unity runtime's SkeletonGraphic (Spine.Unity): a UI skeleton that plays its AnimationState by frame time.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic, ISkeletonComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;

        private Skeleton _skeleton;
        private AnimationState _state;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

        public bool IsValid { get { return _skeleton != null; } }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return _skeleton;
            }
        }

        public SkeletonData SkeletonData { get { return Skeleton.Data; } }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return _state;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            _skeleton = SkeletonRenderer.NewSkeleton(ref skeletonDataAsset, initialSkinName);
            _state = SkeletonRenderer.NewState(_skeleton, startingAnimation, startingLoop);
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            if (!IsValid) return;
            // Only the state advances here; Spine's SkeletonGraphic also applies it to the
            // skeleton and updates the bones.
            _state.Update(deltaTime * timeScale);
        }

        /// <summary>
        /// Empty in this stub, where Spine's SkeletonGraphic rebuilds its mesh here.
        /// </summary>
        public virtual void LateUpdate()
        {
        }
    }
}
