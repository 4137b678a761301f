/*
 * Shows the wishing tree on the map, choosing the tree skin and how many ribbons are visible from
 * a tap count. On the user's own map, when a new visitor ribbon exists, that ribbon is held back
 * until the whole tree is on screen, and then it is flown onto the tree. Refresh runs on two
 * events registered in Awake: a tap-count change for the current user, and a cutscene refresh.
 * LateUpdate then checks the camera bounds each frame while a ribbon is pending, and
 * PlayRibbonAnimation moves the fly node along a curve and reveals the real ribbon when it ends.
 */
using UnityEngine;
using QuabeRex;
using CinemaDirector;
using Spine.Unity;

public class MapWishingTree : MapEnviromentObject
{
    /// <summary>
    /// Set in Awake, so it refers to the instance awakened most recently.
    /// </summary>
    public static MapWishingTree instance;
    
    public CurveTemplate _flyCurve;

    public int curRibbonIndex;
    public bool isInTutorial;

    public MapWishingTreeItem CurTree;
    private Transform _targetRibbon;

    [SerializeField]
    private bool _treeIsTotalVisible = false;

    public bool wishingTreeCouldBeTap = true;

    protected override void Awake()
    {
        instance = this;
        base.Awake();
        EventManager.RegisterEvent<UserModel>(UserModel.WISHING_TREE_TAPS_COUNT_CHANGE_EVENT, WishingTreeTapsCountChanged);
        // Tutorial refresh wishing tree
        EventManager.RegisterEvent(CutSceneSendEvent.CutSceneEvent_RefreshWishingTree.ToString(), Refresh);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.UnregisterEvent<UserModel>(UserModel.WISHING_TREE_TAPS_COUNT_CHANGE_EVENT, WishingTreeTapsCountChanged);
        EventManager.UnregisterEvent(CutSceneSendEvent.CutSceneEvent_RefreshWishingTree.ToString(), Refresh);
    }

    private void WishingTreeTapsCountChanged(UserModel user)
    {
        if (user.CurrUser)
        {
            Refresh(user.WishingTreeTapsCount);
        }
    }

    /// <summary>
    /// Left empty so outside callers cannot change the skin; Refresh calls base.SetSkin directly.
    /// </summary>
    public override void SetSkin(int index)
    {
    }

    /// <summary>
    /// Entry point for the cutscene refresh event; it skips the refresh when there is no current
    /// map or user.
    /// </summary>
    public void Refresh()
    {
        if(MapManager.Current != null && MapManager.Current.User != null)
            Refresh(MapManager.Current.User.WishingTreeTapsCount);
    }

    private void Refresh(int tapsCount)
    {
        #region cheat

        // A cheat value of zero or more replaces the real tap count; a negative value leaves the
        // real count in use.
        if (CheatPanel.wishingTapsCount >= 0)
        {
            tapsCount = CheatPanel.wishingTapsCount;
        }

        #endregion
        WishingTreeConfigItem item = null;
        int treeVersion = 0;
        if (MapManager.Current.IsSelfMap())
        {
            
            // The tree stays hidden (skin -1) until the task is active. The own map checks the
            // logged-in user, while another player's map checks that map's owner.
            if(!GameManager.Instance.User.IsActive("T_BedroomCleanWishtree"))
            {
                base.SetSkin(-1);
                return;
            }

            item = WishingTreeConfig.Current.GetCurTreeConfigItem(tapsCount);
            // If no config entry matches the tap count, the current display is left unchanged.
            if (item == null)
                return;

            treeVersion = item.treeVersion;
            base.SetSkin(item.treeVersion);
            CurTree = GetSkin(treeVersion).GetComponent<MapWishingTreeItem>();
            // Integer division. Example: realRibbonCountMin 4, minTaps 10, tapsPerRibbon 3 and 17
            // taps give 4 + 7/3 = 4 + 2 = 6.
            curRibbonIndex = item.realRibbonCountMin + (tapsCount - item.minTaps) / item.tapsPerRibbon;
            
            // The newest ribbon becomes the fly target. The index is then lowered so
            // SetRibbonIndex hides that ribbon until the flight lands on it; GetRibbon clamps an
            // index beyond the array to the last ribbon.
            if (GameManager.Instance.User.HasNewVisitorWishingTree())
            {
                _targetRibbon = CurTree.GetRibbon(curRibbonIndex);
                curRibbonIndex--;
            }
            else
            {
                _targetRibbon = null;
            }
            // The fly node stays hidden until PlayRibbonAnimation shows it.
            CurTree.flyNode.gameObject.SetActive(false);
            CurTree.SetRibbonIndex(curRibbonIndex);
        }
        else
        {
            if (!MapManager.Current.User.IsActive("T_BedroomCleanWishtree"))
            {
                base.SetSkin(-1);
                return;
            }

            item = WishingTreeConfig.Current.GetCurTreeConfigItem(tapsCount);
            if (item == null)
                return;

            treeVersion = item.treeVersion;
            curRibbonIndex = item.realRibbonCountMin + (tapsCount - item.minTaps) / item.tapsPerRibbon;
            base.SetSkin(item.treeVersion);
            CurTree = GetSkin(treeVersion).GetComponent<MapWishingTreeItem>();
            CurTree.flyNode.gameObject.SetActive(false);
            CurTree.SetRibbonIndex(curRibbonIndex);
        }
    }

    void PlayRibbonAnimation()
    {
        // The fly ribbon is mirrored to match the target ribbon's sprite, which lives on a child
        // named "Ribbon".
        bool ribbonFliped = _targetRibbon.Find("Ribbon").GetComponent<SpriteRenderer>().flipX;

        CurTree.ResetFlyRibbonTrans(ribbonFliped);
        CurTree.ribbonNeadToShow = _targetRibbon.gameObject;
        CurTree.SetFlyRibbonAnimation(_targetRibbon.Find("Ribbon").GetComponent<SpriteRenderer>().sprite.name);
        CurTree.flyNode.gameObject.SetActive(true);
        _flyCurve = AssetUtility.CreateCurveTemplate("Sidai_flying");

        _flyCurve.target = CurTree.flyNode;
        // The target is expressed in the fly node's parent space, so the distances below are local
        // offsets from the node's start position.
        Vector3 targetPosition = _flyCurve.target.parent.InverseTransformPoint(_targetRibbon.position);

        _flyCurve.info.distanceX = targetPosition.x - _flyCurve.target.localPosition.x;
        _flyCurve.info.distanceY = targetPosition.y - _flyCurve.target.localPosition.y;
        _flyCurve.info.distanceZ = targetPosition.z - _flyCurve.target.localPosition.z;
        _flyCurve.info.scaleX = 1f;
        _flyCurve.info.scaleY = 1f;
        _flyCurve.info.path = -1;

        // Normalises the angle to (-180, 180] relative to the fly ribbon's starting rotation.
        // Example: a z of 300 minus 60 gives 240, which stays 240 through the modulo steps and
        // becomes -120.
        float rotationZ = _targetRibbon.Find("Ribbon").localRotation.eulerAngles.z - MapWishingTreeItem.ROTATION_FORM_ANIM;
        rotationZ %= 360f;
        rotationZ += 360f;
        rotationZ %= 360f;
        if (rotationZ > 180f)
        {
            rotationZ -= 360f;
        }
        _flyCurve.info.rotationZ = (int)rotationZ;
        _flyCurve.isExecute = true;
        // At the end of the curve the fly node snaps onto the ribbon, the real ribbon fades in,
        // and the target is cleared so LateUpdate stops checking.
        _flyCurve.endCallBack += () =>
        {
            //先做非空检测， 有效解决quitLoopTime状态下fly无法enable的问题
            if (_targetRibbon == null)
            {
                MTDebug.LogError("_targetRibbon is null");
                return;
            }
            if (CurTree == null)
            {
                MTDebug.LogError("CurTree is null");
                return;
            }
            if (CurTree.ribbonNeadToShow == null)
            {
                MTDebug.LogError("CurTree.ribbonNeadToShow is null");
                return;
            }

            _flyCurve.target.position = _targetRibbon.position;
            CurTree.ShowRibbon();
            _targetRibbon = null;
        };
        //处理余光可见后新手期教程飘带 服务器飘带数目同步问题（不掉飘带bug）

        GameManager.Instance.User.ResetWishingTreeLastVisibleCount();
    }

    private void LateUpdate()
    {
        // Work is only done in the active map scene, while a ribbon is pending and before the tree
        // has been seen whole.
        if (!GameManager.Instance.IsActiveMapScene()) return;

        if (_treeIsTotalVisible) return;
        if (_targetRibbon == null) return;

        Camera camera = Camera.main;
        float cameraHalfHeight = camera.orthographicSize;
        // Half extents of the orthographic view. For example, size 5 on a 1920×1080 screen gives a
        // half width of about 8.89.
        float cameraHalfWidth = cameraHalfHeight * Screen.width / Screen.height;
        float cameraMinX = camera.transform.localPosition.x - cameraHalfWidth;
        float cameraMaxX = camera.transform.localPosition.x + cameraHalfWidth;
        float cameraMinY = camera.transform.localPosition.y - cameraHalfHeight;
        float cameraMaxY = camera.transform.localPosition.y + cameraHalfHeight;

        // The tree centre is taken in the camera's parent space to match
        // camera.transform.localPosition. The tree's box (treeWidth × treeHeight) must lie
        // strictly inside the view on all four sides.
        Vector3 collPos = camera.transform.parent.InverseTransformPoint(CurTree.transform.position);
        _treeIsTotalVisible = (collPos.x - CurTree.treeWidth * 0.5f > cameraMinX && collPos.x + CurTree.treeWidth * 0.5f < cameraMaxX &&
                               collPos.y - CurTree.treeHeight * 0.5f > cameraMinY && collPos.y + CurTree.treeHeight * 0.5f < cameraMaxY);

        if (_treeIsTotalVisible)
        {
            PlayRibbonAnimation();
        }
    }
}
