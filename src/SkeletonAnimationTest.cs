/*
 * Draws immediate-mode GUI buttons for a SkeletonAnimation on the same object so skin changes,
 * playback, clearing and posing can be tried by hand. There is one column per action, listing
 * every skin and every animation in the skeleton data.
 */
using UnityEngine;
using Spine.Unity;
using Spine;


public class SkeletonAnimationTest : MonoBehaviour
{
    private SkeletonAnimation skeletonAnimation;
    private int width = 200;
    private int height = 50;
    private float dis = 10;

    void Awake()
    {
        // If no component is found, OnGUI draws nothing.
        skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
    }

    void OnGUI()
    {
        if (skeletonAnimation == null)
        {
            return;
        }

        // i is the row and j the column, and each button sits at (10 + 200 * j, 10 + 50 * i). For
        // example, the third button in column 1 is at x 210, y 110.
        int i = 0;
        int j = 0;

        foreach (var skin in skeletonAnimation.Skeleton.Data.Skins)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Skin_" + skin.Name))
            {
                skeletonAnimation.Skeleton.SetSkin(skin.Name);
            }
        }

        // Each new column resets the row to 0 and advances the column index.
        i = 0;
        j++;
        foreach (var anim in skeletonAnimation.Skeleton.Data.Animations)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Anim_" + anim.Name))
            {
                // Plays once on track 0, replacing what track 0 was playing.
                skeletonAnimation.AnimationState.SetAnimation(0, anim.Name, false);
            }
        }

        i = 0;
        j++;
        foreach (var anim in skeletonAnimation.Skeleton.Data.Animations)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Anim_Clear_" + anim.Name))
            {
                skeletonAnimation.AnimationState.ClearTracks();
                skeletonAnimation.AnimationState.SetAnimation(0, anim.Name, false);
            }
        }

        i = 0;
        j++;
        foreach (var anim in skeletonAnimation.Skeleton.Data.Animations)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Anim_Pose_" + anim.Name))
            {
                // Resets the bones and poses them at time 0 of the animation, then clears the
                // tracks and starts the animation on track 0.
                skeletonAnimation.Skeleton.SetBonesToSetupPose();
                skeletonAnimation.Skeleton.PoseWithAnimation(anim.Name, 0, false);
                skeletonAnimation.AnimationState.ClearTracks();
                skeletonAnimation.AnimationState.SetAnimation(0, anim.Name, false);
            }
        }

        i = 0;
        j++;
        foreach (var anim in skeletonAnimation.Skeleton.Data.Animations)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Anim_Pose_Render_" + anim.Name))
            {
                skeletonAnimation.Skeleton.SetBonesToSetupPose();
                skeletonAnimation.AnimationState.ClearTracks();
                skeletonAnimation.AnimationState.SetAnimation(0, anim.Name, false);
                // Advancing by zero time and then calling LateUpdate applies the new animation and
                // rebuilds the mesh in this frame rather than the next one.
                skeletonAnimation.Update(0);
                skeletonAnimation.LateUpdate();
            }
        }


        i = 0;
        j++;
        if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "ClearTracks"))
        {
            skeletonAnimation.AnimationState.ClearTracks();
        }


        if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "SetEmptyAnimations"))
        {
            // Mixes every track to an empty animation over one second.
            skeletonAnimation.AnimationState.SetEmptyAnimations(1);
        }

        
        if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "SetToSetupPose"))
        {
            skeletonAnimation.Skeleton.SetToSetupPose();
        }
    }
}
