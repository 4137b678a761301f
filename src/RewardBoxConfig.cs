/*
 * Holds a reward box's static image and Spine animation, the point reward items start moving from,
 * and the curve template for its flight. ShowImage and ShowAnimation switch between the two forms.
 * Awake keeps the animation's material so UseDefaultMat can restore it. SetupCurveAndExcude sends
 * the box along the curve.
 */
using QuabeRex.Utils;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Where a reward box comes from. sourceType is set in the inspector and is not read in this class.
/// </summary>
public enum RewardBoxSourceType
{
    Header = 0,
    Level = 1,
    Event = 2,
    ChallengeWheel = 3,
}

public class RewardBoxConfig : MonoBehaviour
{
    /// <summary>
    /// 静态形式
    /// </summary>
    public Image image;
    /// <summary>
    /// 动态形式
    /// </summary>
    public SkeletonGraphic anim;
    /// <summary>
    /// 礼物开始移动的位置
    /// </summary>
    public Transform rewardItemMoveBeginPos;
    /// <summary>
    /// 曲线运行模板
    /// </summary>
    public CurveTemplate curve;

    public RewardBoxSourceType sourceType;

    private Material defaultMat;

    /// <summary>
    /// 显示静态图片
    /// </summary>
    public void ShowImage()
    {
        // Switches only when an image is assigned, and then anim must be assigned too.
        if (this.image != null)
        {
            this.image.gameObject.SetActive(true);
            this.anim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示动画
    /// </summary>
    public void ShowAnimation()
    {
        if (this.image != null)
        {
            this.image.gameObject.SetActive(false);
            this.anim.gameObject.SetActive(true);
        }
    }

    private void Awake()
    {
        // Falls back to a CurveTemplate on the same object.
        if (this.curve == null)
        {
            this.curve = this.GetComponent<CurveTemplate>();
        }

        if (this.anim != null)
        {
            // Captured in Awake so later material swaps can be undone.
            this.defaultMat = this.anim.material;
        }
    }

    public void UseDefaultMat()
    {
        if (this.defaultMat != null && this.anim != null)
        {
            this.anim.material = defaultMat;
        }
    }

    /// <summary>
    /// 设置曲线移动
    /// </summary>
    public void SetupCurveAndExcude()
    {
        // The object is kept after the curve finishes.
        this.curve.info.autoDestroy = false;

        // The distance is the negated local position. For example, (120, -40) gives (-120, 40), an
        // offset leading back to the parent's origin.
        this.curve.info.distanceX = -this.transform.localPosition.x;
        this.curve.info.distanceY = -this.transform.localPosition.y;
        this.curve.isExecute = true;
    }
}
