using Spine.Unity;
using UnityEngine;

/// <summary>
/// A character's Spine figure in the UI: the skeleton named by the icon, playing one animation.
/// </summary>
public class CharacterUISpine : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;

    public void UpdateView(string skeletonName, string animName, bool loop)
    {
        skeletonGraphic.AnimationState.SetAnimation(0, animName, loop);
    }
}
