/*
 * Shows one level goal: its icon or a Spine animation, a count label, and complete or uncomplete
 * marks. InitView picks a setup by RequireType (preparation window, top bar, failed screen or
 * add-five) and then binds the collect effect to the Spine object or the static icon. Each
 * property setter redraws its own part, so the values seen by a setter depend on the order of
 * assignments. A static table of fly-target offsets is filled on the first top-bar setup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using QuabeRex.Actions;
using QuabeRex.Utils;

/// <summary>
/// 要求.
/// </summary>
public class Require : MonoBehaviour
{
    public GameObject complete;
    public GameObject uncomplete;
    public Text numLabel;
    public Image numBg;
    public Image itemRender;
    public GameObject itemSpine;
    public Image itemRenderBg;

    /// <summary>
    /// 目标类型
    /// </summary>
    private TargetType _targetType;
    /// <summary>
    /// 目标需要数
    /// </summary>
    private int _num;
    /// <summary>
    /// 显示数量
    /// </summary>
    private bool _showNum;
    /// <summary>
    /// 完成
    /// </summary>
    private bool _completed;
    /// <summary>
    /// 显示完成
    /// </summary>
    private bool _showCompleted;
    /// <summary>
    /// 未完成图标
    /// </summary>
    private string _uncompletedIconDir = string.Empty;
    /// <summary>
    /// 完成的图标
    /// </summary>
    private string _completedIconDir = string.Empty;
    /// <summary>
    /// 采集效果
    /// </summary>
    private TargetCollectEffect _targetCollectEffect = new TargetCollectEffect();
    /// <summary>
    /// 当前的图标
    /// </summary>
    private string _currIconDir = string.Empty;

    /// <summary>
    /// Setting the count refreshes the label and its background.
    /// </summary>
    public int num
    {
        get
        {
            return _num;
        }
        set
        {
            _num = value;
            UpdateNumView();
        }
    }

    /// <summary>
    /// 显示数量
    /// </summary>
    /// <value><c>true</c> if show num; otherwise, <c>false</c>.</value>
	public bool ShowNum
	{
		get
		{
            return _showNum;
		}
		set
		{
            _showNum = value;
            UpdateNumView();
		}
	}

    protected void UpdateNumView()
    {
        if (numLabel != null)
        {
            // The text is written only while the label is shown, so a hidden label keeps its old
            // text. numLabel and numBg may be left unassigned.
            if (this.ShowNum)
            {
                numLabel.text = this._num.ToString();
            }
            numLabel.gameObject.SetActive(this.ShowNum);
        }
        if (numBg != null)
        {
            numBg.gameObject.SetActive(this.ShowNum);
        }
    }

    /// <summary>
    /// 完成
    /// </summary>
    /// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
    public bool Completed
    {
        get
        {
            return _completed;
        }
        // The icon depends on completion, so both the marks and the icon are redrawn.
        set
        {
            _completed = value;
            UpdateCompleteView();
            UpdateItemView();
        }
    }

    /// <summary>
    /// 显示完成
    /// </summary>
    /// <value><c>true</c> if show completed; otherwise, <c>false</c>.</value>
    public bool ShowCompleted
    {
        get
        {
            return _showCompleted;
        }
        set
        {
            this._showCompleted = value;
            UpdateCompleteView();
        }
    }

    protected void UpdateCompleteView()
    {
        if (complete != null)
        {
            // When ShowCompleted is false, both marks are hidden. Otherwise, exactly one of them
            // is active.
            complete.SetActive(this.ShowCompleted && this.Completed);
        }
        if (uncomplete != null)
        {
            uncomplete.SetActive(this.ShowCompleted && !this.Completed);
        }
    }

    /// <summary>
    /// 获取或设置未完成图标路径
    /// </summary>
    /// <value>The uncompleted icon directory.</value>
    public string UncompletedIconDir
    {
        get
        {
            return this._uncompletedIconDir;
        }
        set
        {
            this._uncompletedIconDir = value;
            UpdateItemView();
        }
    }
    /// <summary>
    /// 获取或设置完成图标
    /// </summary>
    /// <value>The completed icon directory.</value>
    public string CompletedIconDir
    {
        get
        {
            return this._completedIconDir;
        }
        set
        {
            this._completedIconDir = value;
            UpdateItemView();
        }
    }

    /// <summary>
    /// 更新要求图标
    /// </summary>
    protected void UpdateItemView()
    {
        string iconDir = CompletedIconDir;
        // The uncompleted path is used only when it is non-empty and the goal is not complete. For
        // example, with "x_f" set and Completed false, the icon is "x_f". Setting Completed to
        // true switches it to CompletedIconDir.
        if (UncompletedIconDir.Length > 0 && !Completed)
        {
            iconDir = this.UncompletedIconDir;
        }

        // The sprite is reloaded only when the path changes. Because the cache starts empty, an
        // empty path never loads anything.
        if (this._currIconDir != iconDir)
        {
            this._currIconDir = iconDir;
            itemRender.sprite = AssetUtility.CreateRequireImage(iconDir, true);       
        }
    }

    /// <summary>
    /// Null until the first InitWithLevelTopBar call, so GetCollectFlyTargetOffset needs one
    /// top-bar setup to have run first.
    /// </summary>
    private static Dictionary<TargetType, Vector3> _collectFlyTargetOffset;

    /// <summary>
    /// 获取收集时表现
    /// </summary>
    /// <returns>The collect fly target offset.</returns>
    public Vector3 GetCollectFlyTargetOffset()
    {
        Vector3 offset = Vector3.zero;
        // For a type with no entry, TryGetValue sets offset to zero.
        _collectFlyTargetOffset.TryGetValue(this._targetType, out offset);
        return offset;
    }
    
    public void InitView(RequireType type, TargetModel targetModel)
    {
        // Resets the type so that only the top-bar setup, or an Addition target, sets it. Other
        // RequireType values skip the per-type setup entirely.
        this._targetType = TargetType.None;
        if (type == RequireType.PreParationWindow)
        {
            this.InitWithLevelRequirePreview(targetModel);
        }
        else if (type == RequireType.LevelTopBar)
        {
            this.InitWithLevelTopBar(targetModel);
        }
        else if (type == RequireType.LevelFailed)
        {
            this.InitWithLevelFailed(targetModel);
        }else if(type == RequireType.LevelAddFive)
        {
            this.InitWithAddFive(targetModel);
        }

        GameObject targetGo = null;
        // With no Spine object, the static icon shows the target's resource and takes the collect
        // effect. With one, the Spine object takes the effect and the icon path is not set.
        if (this.itemSpine == null)
        {
            this.CompletedIconDir = targetModel.resource;
            targetGo = this.itemRender.gameObject;
        }
        else
        {
            targetGo = this.itemSpine;
        }

        if (targetGo != null)
        {
            this._targetCollectEffect.SetView(targetGo, this._targetType);
        }
    }

    private void InitWithLevelRequirePreview(TargetModel targetModel)
    {
        // The preview shows the full required count with no marks.
        this.ShowNum = true;
        this.num = targetModel.numReq;
        this.ShowCompleted = false;
    }

    
    private void InitWithLevelTopBar(TargetModel targetModel)
    {
        // For Element subType 111, the count is hidden and the background is mirrored by a
        // 180-degree turn about Y.
        if (targetModel.type == ItemType.Element && targetModel.subType == 111)
        {
            this.ShowNum = false;

            
            this.itemRenderBg.rectTransform.eulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            this.ShowNum = true;
            // Shows the remaining count. For example, 10 required with 3 eliminated shows 7.
            this.num = targetModel.numReq - targetModel.numElim;
        }
        
        this.ShowCompleted = false;

        TargetType type = TargetType.None;
        string skin = null;
        
        Quaternion rotation = Quaternion.Euler(0, 0, 0);
        Vector3 scale = new Vector3(0.5f, 0.5f, 1);
        // position is a Vector2, so the z of every Vector3 assigned to it is dropped, and
        // localPosition later gets z = 0.
        Vector2 position = new Vector3(-25, 0, 0);


        

        // Each Element or Collection subType listed sets a target type. Some also set a skin, a
        // scale or a position. Types with no skin keep the Spine default.
        if (targetModel.type == ItemType.Element)
        {
            if (targetModel.subType == 3)
            {
                type = TargetType.CupCake;
                skin = "Cake";
            }else
            if (targetModel.subType == 4)
            {
                type = TargetType.Waffle;
                skin = "Waffle1";
            }else
            if (targetModel.subType == 24)
            {
                type = TargetType.EndlessWall;
                skin = "default";
            }else
            if (targetModel.subType == 11)
            {
                type = TargetType.Button;
                skin = "default";
            }
            else
            if (targetModel.subType == 25)
            {
                type = TargetType.Alternater;
                skin = "safe_layer2";
            }
            else
            if (targetModel.subType == 6)
            {
                type = TargetType.MusicNote;
                skin = "default";
            }
            else
            if (targetModel.subType == 28)
            {
                type = TargetType.Clock;
                skin = "default";
            }
            else
            if (targetModel.subType == 29)
            {
                type = TargetType.Umbrella;
                skin = "umbrella_4";
                scale = new Vector3(0.3f, 0.3f, 1);
                position = new Vector3(-52, -23, 1);
            }
            else
            if (targetModel.subType == 30)
            {
                type = TargetType.Table;
               skin = "default";
                scale = new Vector3(0.25f, 0.25f, 1);
                position = new Vector3(-46, -20, 1);
            }else
            if (targetModel.subType == 35)
            {
                type = TargetType.Statue;
                skin = "default";
            }
            else
            if (targetModel.subType == 31)
            {
                type = TargetType.Lamp;
                skin = "lamp_1";
            }
            else
            if (targetModel.subType == 36)
            {
                type = TargetType.Telephone;
                skin = "default";
            }else
            if (targetModel.subType == 32)
            {
                type = TargetType.CuckooClock;
                skin = "open_1";
            }else
            if (targetModel.subType == 33)
            {
                type = TargetType.Door;
                scale = new Vector3(0.25f, 0.25f, 1);
                position = new Vector3(-44, -20, 1);
            }else
            if (targetModel.subType == 38)
            {
                type = TargetType.MarkedJelly;
            }
        }else if(targetModel.type == ItemType.Collection)
        {
            if(targetModel.subType == 4)
            {
                type = TargetType.Antique;
            }else 
            if (targetModel.subType == 1)
            {
                type = TargetType.Envelope;
                scale = new Vector3(1f, 1f, 1f);
            }else
            if (targetModel.subType == 3)
            {
                type = TargetType.Mice;
            }
            
        }

        if(type != TargetType.None)
        {
            this._targetType = type;
            // Replaces itemSpine with a newly created Spine target. InitView then sees it as
            // non-null and binds the effect to it.
            this.itemSpine = AssetUtility.CreateTargetSpine(type);
            this.itemSpine.transform.localPosition = position;
            this.itemSpine.transform.localScale = scale;
            this.itemSpine.transform.localRotation = rotation;
            
            TransformUtil.AddChild(this.transform, this.itemSpine.transform, false);
            // As the first child it is drawn behind its later siblings.
            this.itemSpine.transform.SetSiblingIndex(0);

            this.itemRender.gameObject.SetActive(false);
            if (skin != null)
            {
                Spine.Unity.SkeletonGraphic skeletonGraphic = this.itemSpine.GetComponentInChildren<Spine.Unity.SkeletonGraphic>();
                if (skeletonGraphic != null)
                {
                    skeletonGraphic.Skeleton.SetSkin(skin);
                    // Resets to the setup pose so the new skin's attachments take effect.
                    skeletonGraphic.Skeleton.SetToSetupPose();
                }
            }
        }

        // Addition targets get the Tile type but no Spine object, so they keep the static icon.
        if(targetModel.type == ItemType.Addition)
        {
            this._targetType = TargetType.Tile;
        }

        
        //处理坐标
		if (_collectFlyTargetOffset == null)
		{
			// Built once and shared by all instances. Types with no entry get a zero offset.
			_collectFlyTargetOffset = new Dictionary<TargetType, Vector3>();
            _collectFlyTargetOffset.Add(TargetType.CupCake, new Vector3(0.2f, 0.0f, 0));
            _collectFlyTargetOffset.Add(TargetType.Waffle, new Vector3(0.1f, -0.1f, 0));
            _collectFlyTargetOffset.Add(TargetType.Alternater, new Vector3(0.2f, -0.1f, 0));
            _collectFlyTargetOffset.Add(TargetType.Button, new Vector3(0f, -0.1f, 0));
            _collectFlyTargetOffset.Add(TargetType.Umbrella, new Vector3(0.15f, -0.11f, 0));
            _collectFlyTargetOffset.Add(TargetType.Bear, new Vector3(-0.02f, -0.22f, 0));
            _collectFlyTargetOffset.Add(TargetType.Table, new Vector3(0.2f, 0.05f, 0));
            _collectFlyTargetOffset.Add(TargetType.CuckooClock, new Vector3(0.2f, 0.04f, 0));
            _collectFlyTargetOffset.Add(TargetType.Clock, new Vector3(0.06f, -0.06f, 0));
        }
    }


    #region 进入游戏失败页面
    private void InitWithLevelFailed(TargetModel targetModel)
    {
        // Marks are turned on first. For Element subType 111, they are turned off again and the
        // uncompleted icon becomes resource + "_f".
        this.ShowCompleted = true;

        if (targetModel.type == ItemType.Element && targetModel.subType == 111)
        {
            this.UncompletedIconDir = targetModel.resource + "_f";
            this.ShowCompleted = false;
        }


        // Set after the icon path, so the chosen icon matches the goal's state.
        this.Completed = targetModel.isComplete;
        // The count stays hidden, but the remaining value is still stored.
        this.ShowNum = false;
        this.num = targetModel.numReq - targetModel.numElim;
    }

    private void InitWithAddFive(TargetModel targetModel)
    {
            this.ShowCompleted = true;
            this.Completed = targetModel.isComplete;
        // Green if complete, red if not. numLabel is written directly here, so it must be
        // assigned, and its visibility is left as it is.
        string strColor = targetModel.isComplete? "#178100FF" : "#da1e1eff";
        if (targetModel.isComplete)
        {

            // For example, 12 eliminated of 12 shows a green 12 followed by a brown "/12".
            this.numLabel.text = string.Format("<color={0}>{1}</color><color=#8b4506ff>/{2}</color>", strColor, targetModel.numElim,targetModel.numReq);
        }else
        {
            // Passes the colour and the remaining count to the "TextLeftNum" language entry. For
            // example, 12 required with 5 eliminated passes 7.
            this.numLabel.text = LangConfig.Current.GetLangByKey("TextLeftNum", strColor,  (targetModel.numReq - targetModel.numElim));
        }
    }

    #endregion

    #region 要求控制
    /// <summary>
    /// 显示要求收集的动画
    /// </summary>
    public void ShowCollectAnimAndPlaySound()
    {
        this._targetCollectEffect.ShowAnimCollected();
        TargetType targetType = this._targetCollectEffect.targetType;
        SoundManager.Instance.CollectElement();
    }
    /// <summary>
    /// 显示爆炸粒子
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="destroyDelay">Destroy delay.</param>
    public void ShowParticleEffect(string name, float destroyDelay)
    {
        // Places the pooled prefab at the icon's world position under the UI effects holder. It
        // refreshes the holder's sorting so the new child is layered, then returns the prefab to
        // the pool after destroyDelay.
        GameObject go = AssetUtility.InstantiatePrefab(name, true, true, true);
        
        go.transform.SetParent(EffectController.Current.uiEffectsHolder);
        go.transform.position = this.itemRender.transform.position;
        EffectController.Current.uiEffectsHolder.GetComponent < SortingLayerHelper >().Refresh();
        ObjectPool.PoolDestroy(go, destroyDelay, string.Empty);
    }


    /// <summary>
    /// 翻转UI
    /// </summary>
    public void ReverseUI()
    {
        // Mirrors the layout by child name. "bg" is flipped on X and "mubiao" is left alone.
        // "Image" and "geshu" move to x = -43 and x = -48. Any other RectTransform child moves to
        // x = -110, and non-Rect children are skipped.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform childTrans = this.transform.GetChild(i);
            if (childTrans.name == "bg")
            {
                childTrans.localScale = new Vector3(-1, 1, 1);
                continue;
            }else if (childTrans.name == "mubiao")
            {
                continue;
            }
            else if (childTrans.name == "Image")
            {
                RectTransform rectTransform = childTrans as RectTransform;
                rectTransform.anchoredPosition = new Vector2(-43, rectTransform.anchoredPosition.y);


                continue;
            }
            else if (childTrans.name == "geshu")
            {
                RectTransform rectTransform = childTrans as RectTransform;
                rectTransform.anchoredPosition = new Vector2(-48, rectTransform.anchoredPosition.y);
                continue;
            }
            else 
            {
                //target
                RectTransform rectTransform = childTrans as RectTransform;
                if(rectTransform != null)
                {
                    rectTransform.anchoredPosition = new Vector2(-110, rectTransform.anchoredPosition.y);
                }

                continue;
            }
        }
    }

    /// <summary>
    /// 显示完成动画
    /// </summary>
    public void ShowCompleteAnim(TargetModel target)
    {
        this.Completed = true;

        this.ShowNum = false;
        // Marks appear for every target except Element subType 111.
        if (target.type != ItemType.Element || target.subType != 111)
        {
            this.ShowCompleted = true;
        }

        if (this.complete != null)
        {
            // Starts at scale 2 and bounces to 0.8, then 1.2, then 1, over 0.2, 0.2 and 0.1
            // seconds, which is 0.5 seconds in total.
            this.complete.transform.localScale = new Vector3(2, 2, 1);
            this.complete.RunActions(
                new MTScaleTo(0.2f, 0.8f, 0.8f, 1f),
                new MTScaleTo(0.2f, 1.2f, 1.2f, 1f),
                new MTScaleTo(0.1f, 1f, 1f, 1f)
            );
        }
    }
    #endregion
}
