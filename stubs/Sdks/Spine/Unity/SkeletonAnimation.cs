// Stand-in for the Spine-Unity runtime's SkeletonAnimation (Spine.Unity): plays its AnimationState by frame time.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public AnimationState state;
        public bool loop;
        public float timeScale = 1f;

        [SerializeField] protected string _animationName;

        private bool _autoCheck = true;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (_animationName == value) return;
                _animationName = value;
                if (!valid) return;
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = NewState(skeleton, _animationName, loop);
        }

        public void CheckEnable(bool autoCheck)
        {
            _autoCheck = autoCheck;
        }

        public void CloseAutoCheck()
        {
            _autoCheck = false;
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            if (!valid) return;
            // Only the state advances here; Spine's SkeletonAnimation also applies the state to
            // the skeleton and updates its bone transforms each frame.
            state.Update(deltaTime * timeScale);
        }
    }
}
