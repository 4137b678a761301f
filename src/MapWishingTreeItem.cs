/*
 * Holds the visuals of one wishing-tree skin: ribbon transforms that are shown up to a count, and
 * a fly node with a Spine ribbon that MapWishingTree animates onto the tree.
 */
using UnityEngine;
using Spine.Unity;
using QuabeRex.Actions;
using QuabeRex;
using QuabeRex.Utils;

public class MapWishingTreeItem : MonoBehaviour
{
    public const int ROTATION_FORM_ANIM = 60;
    public Transform ui;
    public Transform flyNode;

    public SkeletonAnimation flyRibbonAnim;
    public Transform[] ribbons;

    [HideInInspector]
    public GameObject ribbonNeadToShow;

    public float treeWidth;
    public float treeHeight;
    /// <summary>
    /// Each enable hides the ui and resets the tree's box to 5 × 6 units, which MapWishingTree uses
    /// for its on-screen test.
    /// </summary>
    void OnEnable()
    {
        ui.gameObject.SetActive(false);
        treeWidth = 5f;
        treeHeight = 6f;
    }

    public void SetFlyRibbonAnimation(string leafName)
    {
        // The Spine skin name is the target ribbon's sprite name, so the flying ribbon looks like
        // the one it lands on.
        flyRibbonAnim.Skeleton.SetSkin(leafName);
        flyRibbonAnim.AnimationState.ClearTracks();
        flyRibbonAnim.AnimationState.SetAnimation(0, "flying", false);
    }

    public void ShowRibbon()
    {
        ribbonNeadToShow.SetAlpha(0f);
        ribbonNeadToShow.SetActive(true);

        ribbonNeadToShow.RunAction(new MTFadeIn(0.2f));
    }

    public void ResetFlyRibbonTrans(bool ribbonFliped)
    {
        flyNode.localPosition = Vector3.zero;
        flyNode.localScale = new Vector3(1f, 1f, 1f);
        // x scale is +1 when flipped and -1 otherwise. The fixed rotation is the same one
        // MapWishingTree subtracts when it computes the curve's rotation.
        flyRibbonAnim.transform.localScale = new Vector3(ribbonFliped ? 1:-1,1,1);
        flyRibbonAnim.transform.localRotation = Quaternion.Euler(0, 0, ROTATION_FORM_ANIM);
    }

    #region New
    public Transform GetRibbon(int index)
    {
        // A negative index returns null, and an index past the end is clamped to the last ribbon.
        if (index < 0)
        {
            return null;
        }
        if (index >= ribbons.Length)
        {
            index = ribbons.Length - 1;
        }
        return ribbons[index];
    }

    public void SetRibbonIndex(int ribbonIndex)
    {
        for (int i = 0; i < ribbons.Length; i++)
        {
            // Shows ribbons 0 through ribbonIndex and hides the rest: -1 hides every ribbon, and 2
            // shows three.
            ribbons[i].gameObject.SetActive(i <= ribbonIndex);
        }
    }
    #endregion    
}
