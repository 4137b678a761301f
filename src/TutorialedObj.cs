/*
 * Lifts a scene or UI object above the tutorial overlay and restores it afterwards. Begin moves it
 * to the "Tutor" sorting layer through a Canvas, when the object is under a canvas, or through a
 * SortingGroup, adding one if absent. It also slides the object along the map camera ray to a
 * fixed depth. End reverts these changes from values saved in _cachedTargetInfo. If Begin runs
 * while the object is inactive, the change waits until OnEnable. Subclasses also toggle a
 * CanvasGroup's raycast blocking or switch the wishing tree's sorting groups.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;

public class TutorialedObj : MonoBehaviour
{
    public System.Action onBegin;
    public System.Action onEnd;

    /// <summary>
    /// Distance from the map camera at which a highlighted target is placed; its screen position
    /// stays the same.
    /// </summary>
    public static float TutorZ = 5f;

    /// <summary>
    /// True while a Begin is pending on an inactive object; OnEnable applies it once and clears it.
    /// </summary>
    [HideInInspector]
    public bool couldChangeSortingLayer;

    CachedTargetInfo _cachedTargetInfo;

    #region Handlers
    protected virtual void OnEnable()
    {
        if (couldChangeSortingLayer)
        {
            couldChangeSortingLayer = false;
            ChangeTargetSortingLayer();
        }
    }
    #endregion

    public virtual void Begin()
    {
        // 回显示引导层，因此需要立马把自己变成引导层的SortingOrder
        if (gameObject.activeInHierarchy)
        {
            ChangeTargetSortingLayer();
        }
        // 暂时不显示引导层，现在切换sorting layer会没用的。因此先记录下，等到自身激活是再切换SortingOrder
        else
        {
            couldChangeSortingLayer = true;
        }

        if (onBegin != null)
        {
            onBegin();
        }
    }

    public virtual void End()
    {
        // If the change was still pending, nothing was altered, so nothing is restored.
        if (!couldChangeSortingLayer)
        {
            BackTargetSortingLayer();
        }
        couldChangeSortingLayer = false;

        if (onEnd != null)
        {
            onEnd();
        }
    }

    protected virtual void ChangeTargetSortingLayer()
    {
        // Info is rebuilt on each call; a Canvas on this object or on any ancestor selects the UI
        // path.
        _cachedTargetInfo = new CachedTargetInfo();
        // 是UI
        _cachedTargetInfo.isUI = GetComponent<Canvas>() != null || GetComponentInParent<Canvas>() != null;
        if (_cachedTargetInfo.isUI)
        {
            var canvas = GetComponent<Canvas>();
            // 如果没有，那就加一个
            if (canvas == null)
            {
                _cachedTargetInfo.canvasOrGroupIsAdded = true;
                canvas = gameObject.AddComponent<Canvas>();
            }
            // 已经拥有canvas，记录原始sorting状态
            else
            {
                _cachedTargetInfo.canvasOrGroupIsAdded = false;
                _cachedTargetInfo.sortingLayerName = canvas.sortingLayerName;
                _cachedTargetInfo.overrideSorting = canvas.overrideSorting;
                _cachedTargetInfo.sortingOrder = canvas.sortingOrder;
                _cachedTargetInfo.canvasIOrGroupsActive = canvas.enabled;
                canvas.enabled = true;
            }
            // overrideSorting lets this canvas sort on its own layer instead of inheriting its
            // parent canvas's order.
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "Tutor";
            canvas.sortingOrder = 0;

            // An existing MTGraphicRaycaster is disabled and its state saved, and a fresh one is
            // always added; the restore step destroys the added one and re-applies the saved
            // state.
            _cachedTargetInfo.graphicsRaycaster = null;
            var graphicRaycaster = GetComponent<MTGraphicRaycaster>();
            if (graphicRaycaster != null)
            {
                _cachedTargetInfo.graphicsRaycaster = graphicRaycaster;
                _cachedTargetInfo.graphicsRaycasterEnalble = graphicRaycaster.enabled;
                graphicRaycaster.enabled = false;
            }
            // 我们要添加渲染器，让被引导的渲染在黑幕之前
            _cachedTargetInfo.graphicsRaycasterAdded = gameObject.AddComponent<MTGraphicRaycaster>();
        }
        else
        {
            var sortingGroup = GetComponent<SortingGroup>();
            // 如果没有，那就加一个
            if (sortingGroup == null)
            {
                _cachedTargetInfo.canvasOrGroupIsAdded = true;
                sortingGroup = gameObject.AddComponent<SortingGroup>();
            }
            // 已经拥有group，记录原始sorting状态
            else
            {
                _cachedTargetInfo.canvasOrGroupIsAdded = false;
                _cachedTargetInfo.sortingLayerName = sortingGroup.sortingLayerName;
                _cachedTargetInfo.sortingOrder = sortingGroup.sortingOrder;
                _cachedTargetInfo.canvasIOrGroupsActive = sortingGroup.enabled;
                sortingGroup.enabled = true;
            }
            sortingGroup.sortingLayerName = "Tutor";
            sortingGroup.sortingOrder = 0;
        }

        var pos = transform.position; // 当前世界坐标
        var posInScreen = HopEnvController.Current.mapCamera.camera.WorldToScreenPoint(pos); // 转换为屏幕坐标
        posInScreen.z = TutorZ; //使用UI到教程的距离，修改后再次转换回世界坐标
        posInScreen = HopEnvController.Current.mapCamera.camera.ScreenToWorldPoint(posInScreen);
        transform.position = posInScreen;
        // The restore step subtracts this offset from the current position, so any movement made
        // during the tutorial is kept.
        _cachedTargetInfo.posChanged = posInScreen - pos; //记录位置变化
    }

    protected virtual void BackTargetSortingLayer()
    {
        if (_cachedTargetInfo.isUI)
        {
            if (_cachedTargetInfo.graphicsRaycasterAdded != null)
            {
                // DestroyImmediate removes the component at once, so later GetComponent calls in
                // this frame no longer find it.
                GameObject.DestroyImmediate(_cachedTargetInfo.graphicsRaycasterAdded);
            }
            if (_cachedTargetInfo.graphicsRaycaster != null)
            {
                _cachedTargetInfo.graphicsRaycaster.enabled = _cachedTargetInfo.graphicsRaycasterEnalble;
            }

            // A canvas added by ChangeTargetSortingLayer is destroyed; an existing one gets back
            // its saved override, layer and order.
            var canvas = gameObject.GetComponent<Canvas>();
            if (_cachedTargetInfo.canvasOrGroupIsAdded)
            {
                // 如果是我们添加的，执行还原，就是删掉
                GameObject.DestroyImmediate(canvas);
            }
            else
            {
                // 如果是本身就存在的，执行还原，就是重置 layer 和 order
                canvas.overrideSorting = _cachedTargetInfo.overrideSorting;
                canvas.sortingLayerName = _cachedTargetInfo.sortingLayerName;
                canvas.sortingOrder = _cachedTargetInfo.sortingOrder;
            }
        }
        else
        {
            var sortingGroup = gameObject.GetComponent<SortingGroup>();
            if (_cachedTargetInfo.canvasOrGroupIsAdded)
            {
                // 如果是我们添加的，执行还原，就是删掉
                GameObject.DestroyImmediate(sortingGroup);
            }
            else
            {
                // 如果是本身就存在的，执行还原，就是重置 layer 和 order
                sortingGroup.sortingLayerName = _cachedTargetInfo.sortingLayerName;
                sortingGroup.sortingOrder = _cachedTargetInfo.sortingOrder;
            }
        }
        transform.position = transform.position - _cachedTargetInfo.posChanged; //位置恢复
    }
}

/// <summary>
/// Also stops a CanvasGroup on the target from blocking raycasts during the tutorial, and sets
/// blocking to true at End.
/// </summary>
public class TutorialedObjTaskAds : TutorialedObj
{
    public override void Begin()
    {
        base.Begin();

        var cg = GetComponent<CanvasGroup>();
        if (cg != null)
        {
            cg.blocksRaycasts = false;
        }
    }

    public override void End()
    {
        base.End();

        var cg = GetComponent<CanvasGroup>();
        if (cg != null)
        {
            cg.blocksRaycasts = true;
        }
    }
}

/// <summary>
/// Also moves the SortingGroups under the tree's current model, inactive ones included, to "Tutor"
/// and flags the tree as in tutorial; restoring sets them to "Default" instead of saved layers.
/// </summary>
public class TutorialedObjWishingTree : TutorialedObj
{
    protected override void ChangeTargetSortingLayer()
    {
        base.ChangeTargetSortingLayer();

        // May be the group the base method just added.
        selfGroup = GetComponent<SortingGroup>();
        var tree = GetComponent<MapWishingTree>();
        tree.isInTutorial = true;
        // The groups captured here are the ones reset later, even if CurTree changes in between.
        groups = tree.CurTree.GetComponentsInChildren<SortingGroup>(true);
        if (groups != null && groups.Length > 0)
        {
            foreach (var g in groups)
            {
                g.sortingLayerName = "Tutor";
            }
        }
        if (selfGroup != null)
        {
            selfGroup.sortingLayerName = "Tutor";
        }
    }

    protected override void BackTargetSortingLayer()
    {
        // If the base destroyed a group it had added, Unity's null check on selfGroup is true and
        // it is skipped.
        base.BackTargetSortingLayer();

        var tree = GetComponent<MapWishingTree>();
        tree.isInTutorial = false;
        if (groups != null && groups.Length > 0)
        {
            foreach (var g in groups)
            {
                g.sortingLayerName = "Default";
            }
        }
        if (selfGroup != null)
        {
            selfGroup.sortingLayerName = "Default";
        }
    }
    SortingGroup selfGroup;
    SortingGroup[] groups;
}
