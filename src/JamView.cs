/*
 * Plays animations and skins on a jam cell's Spine child, finding the SkeletonAnimation among the
 * children on first use and caching it. Each call re-applies the level's grid mask to the
 * animation object afterwards.
 */
using UnityEngine;
using QuabeRex.Actions;
using Spine.Unity;
using QuabeRex.Utils;

public class JamView : MonoBehaviour
{
    public CellModel model;

    private SkeletonAnimation _anim;
    public SkeletonAnimation anim
    {
        get { return this._anim; }
    }

    public void ShowAnim(string animName, bool loop = false, float startTime = 0.0f)
    {
        this.UpdateAnim();
        if (_anim != null)
        {
            _anim.gameObject.ShowSpineAnim(animName, loop, startTime);
            // Needs a current LevelController with a grid mask; neither is null-checked.
            LevelController.Current.gridMask.MaskGameObject(_anim.gameObject);
        }
    }

    public void UpdateSkin(string skinName)
    {
        this.UpdateAnim();
        if (_anim != null)
        {
            _anim.gameObject.InitSpineAnim(skinName);
            LevelController.Current.gridMask.MaskGameObject(_anim.gameObject);
        }
    }

    /// <summary>
    /// A miss is not cached, so the search repeats on every call until a component exists.
    /// </summary>
    private void UpdateAnim()
    {
        if (_anim == null)
        {
            _anim = gameObject.GetComponentInChildren< SkeletonAnimation >();
        }
    }
}
