/*
 * Returns the state info that best reflects where an Animator layer is heading: the next state
 * while a transition is running, otherwise the current one.
 */
using UnityEngine;

/// <summary>
/// 动画的扩展类
/// </summary>
public static class AnimatorExtension
{
    /// <summary>
    /// 获得当前动画状态
    /// </summary>
    public static AnimatorStateInfo GetEffectiveAnimatorStateInfo(this Animator animator, int layerIndex)
    {
        animator.Update(0);//更新一下状态。不是必要的。如果有需要可以开启。
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(layerIndex);
        //当前情况正在过渡
        if (animator.IsInTransition(layerIndex))
        {
            // During a transition the current state is the one being left, so the target state is
            // reported instead.
            stateInfo = animator.GetNextAnimatorStateInfo(layerIndex);
        }
        //没有以上情况那么就是非过渡情况
        return stateInfo;
    }
}
