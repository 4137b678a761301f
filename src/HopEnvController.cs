/*
 * Coordinates the map scene: it shows or hides the scene's UI canvases, keeps a status value that
 * decides whether the map camera can be moved and whether the map is paused, and runs the flow for
 * visiting another player's map. Awake builds the map environment from a prefab and keeps the
 * scene hidden. Start then either opens the map at once or waits in the launcher scene. A visit is
 * a numbered-step state machine in _visitStep, moved forward by TryVisitNextStep. It is driven
 * from three places: StartVisit, the server's visit-finished event handled by OnVisitInitEnd, and
 * FinishedVisit. Loading-tip callbacks tie these steps together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using QuabeRex;
using QuabeRex.Utils;

public class HopEnvController : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so Current returns the instance that woke most recently, and it stays null
    /// before any instance has woken.
    /// </summary>
    private static HopEnvController _current;

    public static string StatusUpdateEvent = "HopEnvControllerStatusUpdateEvent";
    public static string InitFinishedEvent = "HopEnvControllerInitFinishedEvent";

    public MapCamera mapCamera;
    public Canvas uiRoot;
    public Canvas uiOverlayRoot;

    VisitFriendType _visitFriendType;
    HopEnvStatus _visitBackStatus = HopEnvStatus.None;
    string _editerSkinId = string.Empty;
    /// <summary>
    /// Visit steps: -1 means idle. 0 means the request was sent and the loading tip is showing. 1
    /// means waiting for visit data, and 2 means the player is visiting. 3 and 4 mean returning to
    /// the player's own map. -2 and -3 are the failure path that leads back to -1.
    /// </summary>
    int _visitStep = -1;
    string _visitId = string.Empty; //指定地图Id
    string _visitFbId = string.Empty;
    string _visitFbName = string.Empty;
    UserModel _visitUserModel = null;

    // 假装换皮肤
    string _fakeSkinKey = string.Empty;
    // 访问或换装结束后还原前状态
    HopEnvStatus _lastStatus = HopEnvStatus.None;

    private HopEnvStatus _status = HopEnvStatus.None;

    /// <summary>
    /// The visit parameters are shown and hidden on UserInfo while a visit is on. The player's own
    /// parameters become the UserInfo base whenever Status is anything other than None, Visit or
    /// Cutscene.
    /// </summary>
    UserInfoParams _visitUserInfoParams = new UserInfoParams(false);
    UserInfoParams _userInfoParams = new UserInfoParams(true);

	public HopEnvController(){}

    public static HopEnvController Current {
        get {
            return _current;
        }
    }

    public bool IsVisitAction {
        get {
            // This stays true from StartVisit until ResetVisitInfo, so it also covers the failure
            // steps -2 and -3 and the return steps.
            return _visitStep != -1;
        }
    }

    public string VisitId {
        get {
            return _visitId;
        }
    }

    public string VisitFbId {
        get {
            return _visitFbId;
        }
    }

    public string VisitFbName {
        get {
            return _visitFbName;
        }
    }

    public int VisitAvatarId {
        get {
            // Returns 0 when there is no visited model, for example before OnVisitInitEnd has run
            // or after ResetVisitInfo has cleared it.
            if (_visitUserModel == null) {
                return 0;
            }
            return _visitUserModel.avataId;
        }
    }


    public VisitFriendType VisitFriendType {
        get {
            return _visitFriendType;
        }
    }

    /// <summary>
    /// When restoring at step 4, this value wins if it is set. If it is None, LastStatus is used
    /// instead. ResetVisitInfo puts it back to None, so it applies to a single visit only.
    /// </summary>
    public HopEnvStatus VisitBackStatus {
        get { 
            return _visitBackStatus;
        }
        set {
            _visitBackStatus = value;
        }
    }

    public void SetFakeSkinKey(string key) {
        _fakeSkinKey = key;
    }

    public HopEnvStatus LastStatus {
        get { 
            return _lastStatus;
        }
    }

    public HopEnvStatus Status {
        get {
            return _status;
        }
        set {
            // Any assignment, even of the same value, moves the old status into _lastStatus. For
            // example, going from Normal to Visit leaves LastStatus as Normal.
            _lastStatus = _status;
            _status = value;

            if (UserInfo.Current != null) {
                if (_status == HopEnvStatus.None || _status == HopEnvStatus.Visit || _status == HopEnvStatus.Cutscene) {
                    UserInfo.Current.SetBase(null);
                } else {
                    UserInfo.Current.SetBase(_userInfoParams);
                }
            }

            // UpdateOperable reads the new Status, so it has to run after the assignment.
            // Listeners of StatusUpdateEvent then receive the new value.
            UpdateOperable();
            EventManager.ExecuteEvent(StatusUpdateEvent, _status);
        }
    }

    public void UpdateEditerSkin(string id, SkinCustomizePanelEntry entry) {
        _editerSkinId = id;
        UpdateOperable();
    }

    public void OnUIBoxOverlayInfoChangedEvent() {
        if (GameManager.Instance.IsActiveMapScene()) {
            UpdateOperable();
        }
    }

    public void UpdateOperable() {
        // The camera is operable only when no overlay box is open and no blocking cutscene is
        // running. On top of that, the status must be Normal or Visit, or Editer with no skin
        // chosen. For example, Editer with _editerSkinId "x" locks the camera.
        bool operable = !UIBoxOverlay.HasBox() && !CutsceneManager.Current.Has(CutsceneStartType.Block);

        if (operable) {
            operable = (Status == HopEnvStatus.Normal || Status == HopEnvStatus.Visit || (Status == HopEnvStatus.Editer && _editerSkinId == string.Empty));
        }

        mapCamera.Operable = operable;

        MapManager mapManager = MapManager.Current;
        if (mapManager != null) {
            // The map runs only in Normal with no overlay box open. A visit therefore leaves the
            // camera movable but the map paused.
            mapManager.SetPause(Status != HopEnvStatus.Normal || UIBoxOverlay.HasBox());
        }
    }

    public void InitScene(bool value) {
        uiRoot.gameObject.SetActive(value);
        uiOverlayRoot.gameObject.SetActive(value);

        // Goes through the Status setter, so the UserInfo base, camera operability and the status
        // event all follow this call.
        Status = value ? HopEnvStatus.Normal : HopEnvStatus.None;

        if (value) {
            FPSHelper.Instance.StartEventRecord(SceneType.MapScene.ToString());
           
            UIManager.Instance.SetCanvas(uiRoot);
            BubbleExtension.SetBubbleParent(UIManager.Instance.GetHolderByType(UIHolderType.HUD), uiRoot);

            SoundManager.Instance.PlayMapBGM();

            TransformUtil.AddChild(null, MapManager.Current.transform, false);

            MapManager.Current.Init();
            
            EventManager.ExecuteEvent(InitFinishedEvent);

            //活动类型相关的回包，按顺序加入队列
            OrderActionManager.RegisterAction(new OrderActionFacebookConnectAward());
            OrderActionManager.RegisterAction(new OrderActionPurchaseNotice());
            OrderActionManager.RegisterAction(new OrderActionBonusLevel());
            OrderActionManager.RegisterAction(ActivityManager.Instance);
            OrderActionManager.RegisterAction(new OrderActionUnlockProp());
            OrderActionManager.RegisterAction(new OrderActionTaskUpdateShow());
            OrderActionManager.RegisterAction(new OrderActionEvaluationBox());
            OrderActionManager.RegisterAction(new OrderActionVersonUpdateMailBox());
            OrderActionManager.RegisterAction(new OrderActionDailyBonus());
            OrderActionManager.RegisterAction(new OrderActionFeatureGiftPanel());
            OrderActionManager.RegisterAction(new OrderActionGiftPanel());

            CheckAddAutoShowStartCallOnce();
        }
    }

    // 依赖HopEnv的Loading结果
    public void OnLoadingFinished() {
        // Runs after the environment's loading ends, because ActivityManager depends on that
        // result. Operability is then recomputed.
        ActivityManager.Instance.OnEnterMapScene();

        UpdateOperable();
    }

    void Awake () {
        // Registers handlers for the visit-finished, overlay-change and editor-skin events.
        // OnDestroy removes the same three.
        _current = this;

        EventManager.RegisterEvent<MTJSONObject>(GameServerHelper.VisitFinishedEvent, OnVisitInitEnd);
        EventManager.RegisterEvent(UIBoxOverlay.UIBoxOverlayInfoChangedEvent, OnUIBoxOverlayInfoChangedEvent);
        EventManager.RegisterEvent<string, SkinCustomizePanelEntry>(SkinCustomizePanel.UpdateEditerSkinEvent, UpdateEditerSkin);

        // The prefab's MapManager gets the player's own user and this camera before it loads
        // resources. InitScene(false) then hides the UI and sets Status to None until Start
        // decides.
        GameObject prefab = AssetUtility.InstantiatePrefab("Assets/Art/AbResources/HopEnv/Default/HopEnv.prefab", true, true, true);
        prefab.name = "HopEnv";
        TransformUtil.AddChild(transform, prefab.transform, false);

        MapManager mapManager = prefab.GetComponent<MapManager>();
        mapManager.User = GameManager.Instance.User;
        mapManager.mapCamera = mapCamera;
        mapManager.LoadResouce();

        InitScene(false);
    }

    void OnDestroy() {
        EventManager.UnregisterEvent<MTJSONObject>(GameServerHelper.VisitFinishedEvent, OnVisitInitEnd);
        EventManager.UnregisterEvent(UIBoxOverlay.UIBoxOverlayInfoChangedEvent, OnUIBoxOverlayInfoChangedEvent);
        EventManager.UnregisterEvent<string, SkinCustomizePanelEntry>(SkinCustomizePanel.UpdateEditerSkinEvent, UpdateEditerSkin);
    }

    void Start() {
        // 初始就能到Map
        bool mapInit = true;

        // When started from the launcher scene, the map scene is made active but left
        // uninitialised. InitScene(false) keeps it hidden.
        if (GameManager.Instance.isLauncherScene())  {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(SceneType.MapScene.ToString()));
            mapInit = false;
        }

        InitScene(mapInit);

        if (mapInit) {
            GameServerHelper.Instance.GetFriendList(false);
        }

        // Asks for the mail list in both cases, passing true only when the map was not opened
        // here.
        MailManager.current.RequestMailList(!mapInit);

        // 恢复DiamondShop
        if (!mapInit) {
            DiamondShopBox.RecoverLastIap();
        }

        // 内存检查
        if (GameManager.Instance.IsCheat) {
            ResourceCheckManager.Instance.CheckTextureInMemory();
        }
    }

    void CheckAddAutoShowStartCallOnce() {
    }

    // 访问迭代器
    void TryVisitNextStep() {
        // 向WebApi获取访问信息
        if (_visitStep == 0) {
            GameServerHelper.Instance.CurrUserVisit(_visitId);
            LoadingTips.Instance.Show(false, () => {
                // The step moves to 1 only if no failure changed it while the tip was opening. A
                // step of -2 set by OnVisitInitEnd falls through to the failure branch instead.
                if (_visitStep == 0) {
                    _visitStep ++;
                }
                TryVisitNextStep();
            });
            return;
        }

        // 请求失败
        if (_visitStep == -2) {
            // The loading tip is hidden first. Its callback re-enters at -3, which clears the
            // visit state and then reports the network problem.
            _visitStep = -3;
            LoadingTips.Instance.Hide(TryVisitNextStep);
            return;
        }

        if (_visitStep == -3) {
            ResetVisitInfo();
            PopupPanelManager.Current.ShowNetworkDisconnectivityBox();
            return;
        }

        // 生成加载地图访问
        if (_visitStep == 1) {
            // If the data has not arrived yet, this returns and waits. OnVisitInitEnd sees step 1
            // and calls back in, so both arrival orders reach step 2.
            if (_visitUserModel != null) {
                _visitStep ++;

                MapManager.Current.User = _visitUserModel;

                if (_visitFriendType == VisitFriendType.FacebookFriend) {
                    GameManager.Instance.UpdateMapResouceAssetsDownloader(_visitUserModel, 0);
                }

                // Setting Visit clears the UserInfo base and pauses the map before the visited
                // player's info is shown.
                Status = HopEnvStatus.Visit;
                UserInfo.Current.Show(_visitUserInfoParams);

                LoadingTips.Instance.Hide(null);

                SoundManager.Instance.PlaySocialBGM();

                // When a fake skin key is set, the camera is not moved to the visit viewpoint.
                if (string.IsNullOrEmpty(_fakeSkinKey)) {
                    mapCamera.ViewViewPoint(MapManager.Current.visitMapCameraViewPoint);
                }
            }
            return;
        }

        // 生成恢复地图
        if (_visitStep == 3) {
            // Step 3 becomes 4 and the loading tip is shown. The actual restore runs in step 4,
            // from the tip's callback.
            _visitStep ++;
            LoadingTips.Instance.Show(false, TryVisitNextStep);
            return;
        }
        if (_visitStep == 4) {
            MapManager.Current.User = GameManager.Instance.User;

            // LastStatus is the status before the most recent assignment. That is the status
            // before the visit, provided nothing else set Status during the visit.
            if (_visitBackStatus == HopEnvStatus.None) {
                Status = LastStatus;
            } else {
                Status = _visitBackStatus;
            }

            UserInfo.Current.Hide(_visitUserInfoParams);

            mapCamera.SetOrthographicSizeToDefault();

            if (string.IsNullOrEmpty(_fakeSkinKey)) {
                // The camera centres on the player's "C1" character, unless a fake skin key was
                // used.
                mapCamera.ViewPosition(MapManager.Current.Charactors["C1"].transform.position, -1);
            }

            LoadingTips.Instance.Hide(null);

            // Clears the step, fake skin key, back status and visited model, then saves the game
            // data. The visit id and the Facebook id and name are kept.
            ResetVisitInfo();

            SoundManager.Instance.PlayMapBGM();

            return;
        }
    }

    void ResetVisitInfo() {
        _visitStep = -1;
        _fakeSkinKey = string.Empty;
        _visitBackStatus = HopEnvStatus.None;
        _visitUserModel = null;
        GameManager.Instance.SaveData();
    }

    // 开始访问
    public void StartVisit(string id) {
        // 未完成一次访问　不能开始另一次访问
        if (_visitStep != -1) {
            return;
        }

        // 非本地数据访问 离线检查
        if (!string.IsNullOrEmpty(id) && !NetworkStatus.Instance.IsConnectivityWithFailedNotice()) {
            return;
        }

        _visitStep = 0;
        _visitId = id;
        TryVisitNextStep();
    }


    void OnVisitInitEnd(MTJSONObject json) {
        // Only step 1 moves on from here. At step 0 the loading-tip callback moves the step on
        // later.
        bool forward = (_visitStep == 1);

        // The reply counts as failed only for a visit that requested a specific id. A null reply
        // with an empty id falls through to generating a local visit.
        if (!string.IsNullOrEmpty(_visitId) && json == null) {
            _visitStep = -2;

            if (forward) {
                TryVisitNextStep();
            }
            return;
        }

        _visitId = string.Empty;

        // The visit id comes from the reply's "vid" only when no fake skin key is set. Otherwise
        // the visit is always generated locally from the player's own user.
        if (string.IsNullOrEmpty(_fakeSkinKey) && json != null && json.count > 0) {
            _visitId = json.GetString("vid", string.Empty);
        }

        if (!string.IsNullOrEmpty(_visitId)) {
            // The model is built from the reply. Then the friend type is chosen: no friend model
            // gives ServerRandom, an MM-type friend gives DefaultFriend, and any other friend
            // gives FacebookFriend.
            _visitUserModel = UserModel.Create(false, json, UserDataDeserializeType.Local);
            _visitFbId = json.GetString("vfbId", string.Empty);
            _visitFbName = json.GetString("vfbName", string.Empty);

            // 因为可能是本地生成的，所以刷新一下换肤信息
            _visitUserModel.UpdateNoticeSkin(GameManager.Instance.User);

            FriendModel friendModel = GameManager.Instance.User.GetFriendModel(_visitId);

            if (friendModel == null) {
                _visitFriendType = VisitFriendType.ServerRandom;
            } else if (friendModel.isFriendType(FriendType.MM)) {
                _visitFriendType = VisitFriendType.DefaultFriend;
            } else {
                _visitFriendType = VisitFriendType.FacebookFriend;
            }
        } else {
            _visitFriendType = VisitFriendType.LocalRandom;
            // A local visit is generated from the player's own user and the fake skin key, and it
            // carries no Facebook identity.
            _visitUserModel = GameManager.Instance.User.GenerateVisit(GameManager.Instance.User, _fakeSkinKey);
            _visitFbId = string.Empty;
            _visitFbName = string.Empty;
        }

        Tracker.Instance.TrackVisitFriends(_visitFriendType, !string.IsNullOrEmpty(_fakeSkinKey));

        if (forward) {
            TryVisitNextStep();
        }
    }

    // 完成访问地图
    public void FinishedVisit() {
        // Jumps to step 3 from any state. The return flow then restores the player's own user,
        // status and camera.
        _visitStep = 3;
        TryVisitNextStep();
    }
}
