/*
 * Debug panel for a SkeletonGraphic UI component on the same object. It draws one column of GUI
 * buttons per action, covering every skin and every animation in the skeleton data, so skin
 * switching, playback, clearing and posing can each be tested by hand.
 */
using UnityEngine;
using Spine.Unity;
using Spine;


public class SkeletonGraphicTest : MonoBehaviour
{
    private SkeletonGraphic testSkeletonGraphic;
    private int width = 200;
    private int height = 50;
    private float dis = 10;

    void Awake()
    {
        // If no component is found, OnGUI draws nothing.
        testSkeletonGraphic = gameObject.GetComponent<SkeletonGraphic>();
    }

    void OnGUI()
    {
        if (testSkeletonGraphic == null)
        {
            return;
        }

        // i is the row and j the column, and each button sits at (10 + 200 * j, 10 + 50 * i). For
        // example, the second button in column 2 is at x 410, y 60.
        int i = 0;
        int j = 0;

        foreach (var skin in testSkeletonGraphic.SkeletonData.Skins)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Skin_" + skin.Name))
            {
                testSkeletonGraphic.Skeleton.SetSkin(skin.Name);
            }
        }

        // Each new column resets the row to 0 and advances the column index.
        i = 0;
        j++;
        foreach (var anim in testSkeletonGraphic.SkeletonData.Animations)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Anim_" + anim.Name))
            {
                // Plays once on track 0, replacing what track 0 was playing.
                testSkeletonGraphic.AnimationState.SetAnimation(0, anim.Name, false);
            }
        }

        i = 0;
        j++;
        foreach (var anim in testSkeletonGraphic.SkeletonData.Animations)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Anim_Clear_" + anim.Name))
            {
                testSkeletonGraphic.AnimationState.ClearTracks();
                testSkeletonGraphic.AnimationState.SetAnimation(0, anim.Name, false);
            }
        }

        i = 0;
        j++;
        foreach (var anim in testSkeletonGraphic.SkeletonData.Animations)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Anim_Pose_" + anim.Name))
            {
                // Resets the bones and poses them at time 0 of the animation, then clears the
                // tracks and starts the animation on track 0.
                testSkeletonGraphic.Skeleton.SetBonesToSetupPose();
                testSkeletonGraphic.Skeleton.PoseWithAnimation(anim.Name, 0, false);
                testSkeletonGraphic.AnimationState.ClearTracks();
                testSkeletonGraphic.AnimationState.SetAnimation(0, anim.Name, false);
            }
        }

        i = 0;
        j++;
        foreach (var anim in testSkeletonGraphic.SkeletonData.Animations)
        {
            if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "Anim_Pose_Render_" + anim.Name))
            {
                testSkeletonGraphic.Skeleton.SetBonesToSetupPose();
                testSkeletonGraphic.AnimationState.ClearTracks();
                testSkeletonGraphic.AnimationState.SetAnimation(0, anim.Name, false);
                // Advancing by zero time and then calling LateUpdate applies the new animation and
                // rebuilds the graphic's mesh in this frame rather than the next one.
                testSkeletonGraphic.Update(0);
                testSkeletonGraphic.LateUpdate();
            }
        }


        i = 0;
        j++;
        if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "ClearTracks"))
        {
            testSkeletonGraphic.AnimationState.ClearTracks();
        }


        if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "SetEmptyAnimations"))
        {
            // Mixes every track to an empty animation over one second.
            testSkeletonGraphic.AnimationState.SetEmptyAnimations(1);
        }


        if (GUI.Button(new Rect(dis + width * j, dis + height * i++, width, height), "SetToSetupPose"))
        {
            testSkeletonGraphic.Skeleton.SetToSetupPose();
        }
    }
}
