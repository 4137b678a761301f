/*
 * Fades every SkeletonAnimation under the target, the target's own included, from its alpha when
 * the action starts to zero over the duration, keeping each skeleton's other color channels.
 */
using Spine.Unity;
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Fades the Spine skeletons of the target and its children to fully transparent.
    public class MTSpineFadeOut : MTFiniteTimeAction
    {
        public MTSpineFadeOut(float duration) : base(duration)
        {
        }

        public override MTActionState StartAction(GameObject target)
        {
            if (target == null) return new MTActionState(this, target);
            SkeletonAnimation[] skeletons = target.GetComponentsInChildren<SkeletonAnimation>();
            // Starting alphas are kept per skeleton, so one at 0.5 fades from 0.5 to 0 while one
            // at 1 fades from 1 to 0 over the same time.
            float[] starts = new float[skeletons.Length];
            for (int i = 0; i < skeletons.Length; i++)
            {
                starts[i] = skeletons[i].Skeleton.GetColor().a;
            }
            return new MTTweenState(this, target, time =>
            {
                for (int i = 0; i < skeletons.Length; i++)
                {
                    // Skips skeletons destroyed during the fade.
                    if (skeletons[i] == null) continue;
                    Color color = skeletons[i].Skeleton.GetColor();
                    color.a = Mathf.Lerp(starts[i], 0f, time);
                    skeletons[i].Skeleton.SetColor(color);
                }
            });
        }
    }
}
