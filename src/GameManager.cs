/*
 * Acts as the persistent hub that boots the game, owns the local player model and drives scene
 * changes, asset downloads, purchase tracking and saving. Launch starts an async chain: the asset
 * bundle manager initialises, then configs load, then OnConfigsLoaded initialises every config,
 * the debug authorization component and finally InitGame, which loads the user, sets up purchasing
 * and sets _isLaunched. Until that flag is set, Update and UpdateDownloadResourceStatus do
 * nothing. After launch, Update runs each frame to sync user data, refresh download priorities and
 * flush queued order actions. Scene changes go through ExitScene and then ChangeScene or an
 * in-place path from the launcher, and LoadLevelBefore saves user data before each new scene
 * loads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Actions;
using QuabeRex.Purchase;
using QuabeRex.Utils;
using MTXxtea;

/// GameManager 在整个游戏中的持久化对象（不随着游戏场景切换而销毁）
public class GameManager : Singleton<GameManager>, ValsaZoListener
{
    /// <summary>
    /// Event name broadcast at the end of every UpdateDownloadResourceStatus call that passes the
    /// launch check, whether or not downloading changed.
    /// </summary>
    public static string ResourceDownloadStatusChange = "GameManagerResourceDownloadStatusChange";
    /// <summary>
    /// Event name raised first in OnApplicationQuit, before the user is logged out and data is
    /// saved.
    /// </summary>
    public static string EVENT_ON_PREPARE_QUIT_GAME = "GameManager.EVENT_ON_PREPARE_QUIT_GAME";

    // 是否是查看模式
    public bool viewAllSkins = false;
    /// <summary>
    /// Raised once from InitGame, after the user, purchasing and asset order are set up and
    /// _isLaunched is true.
    /// </summary>
    public delegate void OnLaunchComplete();
    public event OnLaunchComplete LaunchComplete;
    /// <summary>
    /// Static so it is readable without the instance; it only turns false in QuitGame.
    /// </summary>
    private static bool _gameIsActive = true;
    public static bool GameIsActive { get { return _gameIsActive; } }

    /// <summary>
    /// Stays empty unless CheckIPCountry completes with no request error; GotoMapScene sends it
    /// with the ban tracking event.
    /// </summary>
    private string _currCountryCode = string.Empty;
    private bool _isLaunched = false;
    public bool isLaunched { get { return _isLaunched; } }
    private UserModel _user;
    public UserModel User { get { return _user; } }
    private bool _newInstallUser;
    public bool NewInstallUser { get { return _newInstallUser; } }
    /// <summary>
    /// Starts true so the first Update after launch runs UpdateMapResouceAssetsDownloader for the
    /// current user; MarkUpdateMapResouceAssetsDownloaderByCurrUser sets it again to request
    /// another pass.
    /// </summary>
    private bool _currUserModelTaskChanged = true;
    private AdjustHelper _adjustHelper;
    public AdjustHelper AdjustHelper { get { return _adjustHelper; } }
    public FacebookConnectAwardStatus connectFacebookAwardStatus;
    /// <summary>
    /// Idempotent: the component is only added when none is held, so calling it more than once
    /// keeps a single AdjustHelper.
    /// </summary>
    public void InitAdjustHelper()
    {
        if (_adjustHelper == null)
            _adjustHelper = gameObject.AddComponent<AdjustHelper>();
    }

    static private string asycSceneName;
    /// <summary>
    /// Runs before Launch, so the event handlers, bubble paths and helper components exist before
    /// any config or user data is loaded.
    /// </summary>
    void Awake()
    {
        // Friend list and tag changes both re-prioritise map downloads by the areas friends have
        // reached.
        EventManager.RegisterEvent<UserModel>(UserModel.FRIEND_LIST_CHANGE_EVENT, OnUserFriendListChanged);
        EventManager.RegisterEvent(UserModel.FACEBOOK_TAG_CHANGED, OnFaceBookTagChanged);

        // Connectivity and connection-type changes re-evaluate whether missing assets may download
        // on the current network.
        EventManager.RegisterEvent(NetworkStatus.ConnectivityChange, UpdateDownloadResourceStatus);
        EventManager.RegisterEvent(NetworkStatus.ConnectTypeChange, UpdateDownloadResourceStatus);
        EventManager.RegisterEvent<AssetDownloader.ErrorType, AssetInfo, string>("AssetBundleManager.DownloadMissingAssetFailed", OnAssetDownloadFailed);
        EventManager.RegisterEvent<AssetInfo>("AssetBundleManager.DownloadMissingAssetComplete", OnAssetDownloadComplete);
        // A failed batch download only re-runs the status check; the per-asset events below feed
        // the tracker instead.
        EventManager.RegisterEvent<AssetDownloader.ErrorType>("AssetBundleManager.DownloadMissingAssetsFailed", (a)=>{UpdateDownloadResourceStatus();});
        EventManager.RegisterEvent<string>(FPSHelper.EVENT_RECORD_FINISH, OnFPSEventRecordFinish);

        // Starts the scene timer at the current time with a zero count, as on entering any scene.
        SetSceneTimeStatus(-1);


        // 在Awake中设置对应的Bubble资源路径
        BubbleExtension.RegisterBubbleResoucePath<ImaginationBubble>("Bubbles/ImaginationBubble");
        BubbleExtension.RegisterBubbleResoucePath<SpeechBubble>("Bubbles/SpeechBubble");
        BubbleExtension.RegisterBubbleResoucePath<NoticeBubble>("Bubbles/NoticeBubble");

        // The server helper, tracker and social helper are added as components of this persistent
        // object, so they survive scene loads with it.
        GameServerHelper helper = gameObject.AddComponent<GameServerHelper>();
        helper.signKey = "YOUR_SIGN_KEY";
        helper.version = 1;
        helper.urlCommon = "https://hop-api.game.example";
        helper.urlTestCommon = "https://hop-test.game.example";
        helper.urlGeneral = "https://g-api.game.example";

        // The tracker's TrackId is read later by InitCheat, so it must exist before configs finish
        // loading.
        Tracker tracker = gameObject.AddComponent<Tracker>();
        tracker.appId = "YOUR_APP_ID";
        tracker.signKey = "YOUR_SIGN_KEY";
        tracker.baseUrl = "http://track.game.example/track.do";

        InitAdjustHelper();

        // The last three values cap the helper's local picture cache, temporary pictures and
        // downloads.
        FacebookHelper facebookHelper = gameObject.AddComponent<FacebookHelper>();
        facebookHelper.active = true;
        facebookHelper.appId = "YOUR_FACEBOOK_APP_ID";
        facebookHelper.nameSpaceName = "YOUR_FACEBOOK_NAMESPACE";
        facebookHelper.appUrlLink = "https://fb.me/YOUR_APP_LINK_ID";
        facebookHelper.localCachePicMaxCount = 20;
        facebookHelper.picTempMaxCount = 25;
        facebookHelper.picMaxDownloadCount = 15;
    }


    /// <summary>
    /// Ignores friend-list changes raised by any UserModel other than the current user.
    /// </summary>
    private void OnUserFriendListChanged(UserModel usermodel)
    {
        if (usermodel != null && usermodel == _user)
        {
            UpdateMapResouceAssetsDownloaderByFriends();
        }
    }

    private void OnFaceBookTagChanged()
    {
        UpdateMapResouceAssetsDownloaderByFriends();
    }

    /// <summary>
    /// 购买完成
    /// </summary>
    /// <param name="iapId">IAP item id</param>
    /// <param name="result"></param>
    private void OnPurchaseFinished(string iapId, MTPurchaseResult result)
    {
        // An empty id is dropped; only Cancel and Failed results are tracked, and success is
        // handled by OnPurchaseResultEvent.
        if (string.IsNullOrEmpty(iapId))
            return;
        if (result == MTPurchaseResult.Cancel || result == MTPurchaseResult.Failed)
        {
            IAPItem curItem = IAPConfig.Current.GetIAPItemByID(iapId);
            Tracker.Instance.TrackPayFailed(MTPurchaseManager.Instance.PurchaseSourceVia(iapId), iapId, curItem.iapKey, result);
        }
    }

    /// <summary>
    /// The string passed to TrackPayCheck marks the billing check stage: "0" when an item is added,
    /// "1" when checking starts, "2" when it ends with the result code.
    /// </summary>
    private void OnPurchaseBillingItemAdd(PurchaseBillingItem item)
    {
        Tracker.Instance.TrackPayCheck(item, "0", 0);
    }

    private void OnPurchaseBillingItemCheckStart(PurchaseBillingItem item)
    {
        Tracker.Instance.TrackPayCheck(item, "1", 0);
    }

    private void OnPurchaseBillingItemCheckEnd(PurchaseBillingItem item, int result)
    {
        Tracker.Instance.TrackPayCheck(item, "2", result);
    }

    /// <summary>
    /// Only a result with code 0 and a non-empty key counts as a completed payment.
    /// </summary>
    private void OnPurchaseResultEvent(PurchaseResult result)
    {
        if (result.code == 0 && !string.IsNullOrEmpty(result.iapKey))
        {
            int priceCents;
            string currency;
            MTPurchaseManager.Instance.PriceCentsAndCurrencyOfItem(result.iapKey, out priceCents, out currency);
            // Prices come as integer cents and are reported in major units, e.g. 499 cents becomes
            // 4.99 in the given currency.
            FacebookHelper.Instance.TrackPay(priceCents / 100f, currency);

            // Both user payment hooks run for each completed payment.
            if (_user != null)
            {
                _user.userPaid();
                _user.userPaid1();
            }
        }
    }



    /// <summary>
    /// Returns at once after launch completes; otherwise starts the async chain that ends in
    /// InitGame.
    /// </summary>
    public void Launch()
    {
        if (_isLaunched)
            return;

        // The callback gets a status value; any non-zero value is logged and the rest of the
        // launch never runs, so _isLaunched stays false.
        AssetBundleManager.Instance.Init("d", GameConfig.CurrABPolicy(), GameConfig.ServerAssetsUrl, null, (value) =>
        {
            if (value != 0)
            {
                MTDebug.LogError("[GameManager]Launch: AssetBundleManager.Init Failed! code = " + value.ToString());
            }
            else
            {
                // Missing assets are fetched by a single downloader at a time.
                AssetBundleManager.Instance.maxAssetDownloaders = 1;
                LoadConfigs();
                SoundManager.InitInstance();
                PathHolder.Instance.Init();
                Tracker.Instance.confVersion = GameConfig.Instance.confVersion;
            }
        }
        );
    }

    /// <summary>
    /// Authorized debug users are never banned; everyone else gets the UpdateBan result.
    /// </summary>
    public bool IsBan()
    {
        if (IsCheat)
            return false;
        else
            return UpdateBan();
    }

    private bool UpdateBan()
    {
        return false;
    }

    IEnumerator CheckIPCountry()
    {
        var www = UnityEngine.Networking.UnityWebRequest.Get("http://track.game.example/country.do");
        yield return www.Send();

        if (!www.isError)
        {
            _currCountryCode = www.downloadHandler.text;
        }
    }

    /// <summary>
    /// OnConfigsLoaded is subscribed before Load is called so a load that completes at once is
    /// still caught.
    /// </summary>
    private void LoadConfigs()
    {
        GameConfig gc = GameConfig.Instance;
        gc.LoadComplete += OnConfigsLoaded;
        gc.Load();
    }

    /// <summary>
    /// Every config singleton must be initialised here before InitGame, since InitUser and
    /// InitPurchaseSystem read IAP, language and SR data configs.
    /// </summary>
    private void OnConfigsLoaded()
    {
        CommonConfig.Instance.Init();
        LevelSetConfig.Current.Init();
        GameConfig gc = GameConfig.Instance;
        // Unsubscribing keeps a later GameConfig load from running the whole initialisation again.
        gc.LoadComplete -= OnConfigsLoaded;
        // Levels are parsed from the "levels" entry of the loaded game config.
        gc.ParseLevels(gc.GetConfig("levels"));
        IAPConfig.Current.Init();
        DiamondPayConfig.Current.Init();
        SrDataConfig.Instance.Init();
        LangConfig.Current.Init();
        PropConfig.Current.Init();
        HopDailyBonusConfig.Current.Init();
        TaskConfig.Current.Init();
        TalkConfig.Current.Init();
        SkinConfig.Current.Init();
        MapPointConfig.Current.Init();

        ClickFeedbackConfig.Current.Init();
        CloseupConfig.Current.Init();
        CharactorConfig.Current.Init(false);
        CharactorMoveAnimConfig.Current.Init();
        MapObjectConfig.Current.Init();
        EventConfig.Current.Init();
        LevelSupplyConfig.Current.Init();
        ObjectNameConfig.Current.Init();
        WishingTreeConfig.Current.Init();
        FeedbackConfig.Current.Init();
        VideoAdsConfig.Init();
        AreaConfig.Current.Init(false);
        LocalMailsConfig.Instance.Init(false);

        AddMovesConfig.Instance.Init();
        CharacterInfoConfig.Current.Init();
        BonusDataManager.Instance.Init();
        SwearWordsConfig.Current.Init();

        AnimSoundConfig.Instance.Init();

        BalloonActivityConfig.Current.Init();

        // InitCheat runs before InitGame so IsCheat already reflects local authorization when the
        // user and purchases are set up.
        InitCheat();

        // Outside play mode the configs are loaded but no user, purchase system or launch flag is
        // set up.
        if (Application.isPlaying)
            InitGame();
        UnitySocial.Instance.Init();
    }

    /// <summary>
    /// Order matters: the user must exist before login, purchases and asset ordering, and
    /// _isLaunched is set before LaunchComplete so listeners see a launched game.
    /// </summary>
    private void InitGame()
    {
        InitUser();
        Tracker.Instance.CheckTrackChangeId();
        // The start-prop selection is created here, so the selection methods below need InitGame
        // to have run.
        _selectedStartPropDict = new Dictionary<StartPropType, int>();
        _user.OnUserLogin(true);

        TutorManager.Instance.Init();
        InitPurchaseSystem();
        UpdateBan();
        UpdateABResouceAssetsOrder();
        // Setting this also enables Update and the download status checks that follow.
        _isLaunched = true;
        if (LaunchComplete != null)
            LaunchComplete();

        TimeManager.Instance.Init();
        UpdateDownloadResourceStatus();

        ActivityManager.Instance.OnGameInited();
    }

    /// <summary>
    /// 在关卡结束/玩家数据更新/关键数据更新的时候调用，用于存储玩家关键数据
    /// </summary>
    public void OnUserDataUpdated()
    {
        SaveData();
    }

    /// <summary>
    /// Adds the billing helper and purchase manager to this object and registers the tracking
    /// handlers for every billing stage.
    /// </summary>
    private void InitPurchaseSystem()
    {
        var helper = gameObject.AddComponent<PurchaseBillingHelper>();
        helper.appId = "YOUR_APP_ID";
        helper.signKey = "YOUR_SIGN_KEY";
        helper.baseUrl = "https://b-api.game.example/api";
        EventManager.RegisterEvent<PurchaseBillingItem>(MTPurchaseBillingHelper.PurchaseBillingItem_AddEvent, OnPurchaseBillingItemAdd);
        EventManager.RegisterEvent<PurchaseBillingItem>(MTPurchaseBillingHelper.PurchaseBillingItem_CheckStartEvent, OnPurchaseBillingItemCheckStart);
        EventManager.RegisterEvent<PurchaseBillingItem, int>(MTPurchaseBillingHelper.PurchaseBillingItem_CheckEndEvent, OnPurchaseBillingItemCheckEnd);
        EventManager.RegisterEvent<PurchaseResult>(MTPurchaseBillingHelper.PurchaseResultEvent, OnPurchaseResultEvent);

        var manager = gameObject.AddComponent<MTPurchaseManager>();
        manager.waitServerCheckTimeLength = 30;
        manager.debugInfo = true;
        // The platform catalog holds the regular IAP items followed by the SR data IAP list, each
        // keyed by its IAP id with its default price and type.
        MTIPurchasePlatformInfo platInfo = new MTIPurchasePlatformInfo();
        platInfo.version = 0;
        IAPConfig iapConfig = IAPConfig.Current;
        foreach (var item in iapConfig.items)
        {
            platInfo.items.Add(item.iapID, new MTIPurchasePlatformItem(item.iapID, item.defaultPrice, (MTIPurchasePlatformItemType)item.type));
        }
        List<SRIAP> srIaps = SrDataConfig.Instance.GetIapList();
        foreach (SRIAP item in srIaps)
        {
            platInfo.items.Add(item.iapID, new MTIPurchasePlatformItem(item.iapID, item.defaultPrice, (MTIPurchasePlatformItemType)item.type));
        }
        manager.Init(platInfo);

        // Purchase finish events are registered last, after the manager has been initialised with
        // the catalog.
        EventManager.RegisterEvent<string, MTPurchaseResult>(MTPurchaseManager.PurchaseFinished, OnPurchaseFinished);
    }

    /// <summary>
    /// Shared by InitUser and SaveData; changing it makes earlier saved user files unreadable by
    /// InitUser.
    /// </summary>
    private const string mtcryKey = "YOUR_ENCRYPTION_KEY";

    /// <summary>
    /// 初始化玩家数据        
    /// </summary>
    private void InitUser()
    {
        // A missing or empty user.db marks a new install; otherwise its bytes are decrypted with
        // mtcryKey.
        byte[] byteData = FileUtil.SafeReadAllBytes(Application.persistentDataPath + "/user.db");  // 玩家的数据
        // 存在本机数据文件
        if (null != byteData && byteData.Length > 0)
        {
            string jstr = MTXXTea.DecryptToString(byteData, mtcryKey);

            // parse json
            MTJSONObject jsonObj = StringUtil.DeserializeFromStringToMTJson(jstr);
            // A file that fails to parse shows an alert but still creates a user from the null
            // JSON, the same way as a fresh one is created.
            if (jsonObj == null)
            {
                AlertInfo info = new AlertInfo();
                info.content = LangConfig.Current.GetLangByKey("common.userDataException");
                PopupPanelManager.Current.ShowAlert(PopupPanelType.Alert_UserDataException, info, AlertType.OK);
            }

            // 初始化user数据
            _user = UserModel.Create(true, jsonObj, UserDataDeserializeType.Local);
        }
        else
        {
            // 新玩家
            _newInstallUser = true;
            // New installs also send install and device tracking and reset the video ads model.
            _user = UserModel.Create(true, null, UserDataDeserializeType.Local);
            Tracker.Instance.TrackInstall();
            Tracker.Instance.TrackDeviceInfo();
            _user.videoAdsModel.InitUnlockLimit();
            _user.videoAdsModel.RandomAdsConfigIndex();
            _user.videoAdsModel.Reset();
        }
        FacebookHelper.Instance.InitUserInfo();
        // Without a social login the friend list is fetched once and the tracker gets the social
        // friend count and the count of other friends.
        if (!FacebookHelper.Instance.IsLoggedIn)
        {
            // facebook未登陆时，探测一次好友数据
            GameServerHelper.Instance.GetFriendList(false);
            int fbFriendCount = _user.GetFBFriendCount();
            // The second count is all friends minus social friends, e.g. 12 total with 5 social
            // gives 5 and 7.
            Tracker.Instance.FriendsCount(fbFriendCount, QuabeRex.Singleton<GameManager>.Instance.User.GetFriendCount() - fbFriendCount);
        }
        GameServerHelper.Instance.GetIfSrUser(_user.devId);
    }

    #region 选中的起始道具

    /// <summary>
    /// Maps each start prop type to how many the player selected before a level; created in
    /// InitGame.
    /// </summary>
    private Dictionary<StartPropType, int> _selectedStartPropDict;
    public Dictionary<StartPropType, int> SelectedStartPropDict { get { return _selectedStartPropDict; } }

    /// <summary>
    /// Adds to an existing count or creates the entry, e.g. adding 1 to a stored 2 gives 3.
    /// </summary>
    public void AddSelectedStatrProp(StartPropType curType, int num = 1)
    {
        if (_selectedStartPropDict.ContainsKey(curType))
        {
            _selectedStartPropDict[curType] += num;
        }
        else
        {
            _selectedStartPropDict[curType] = num;
        }
    }

    /// <summary>
    /// Types with no entry are ignored; the count is not clamped, so it can reach zero or below and
    /// the entry stays.
    /// </summary>
    public void ReduceSelectedStartProp(StartPropType curType, int num = 1)
    {
        if (_selectedStartPropDict.ContainsKey(curType))
        {
            _selectedStartPropDict[curType] -= num;
        }
    }

    public void ClearSelectedStartProp()
    {
        _selectedStartPropDict.Clear();
    }

    /// <summary>
    /// Consumes the whole selected count of that type from the user and removes the entry;
    /// unselected types change nothing.
    /// </summary>
    public void UseSelectedStartProp(StartPropType propType)
    {
        int num;
        if (_selectedStartPropDict.TryGetValue(propType, out num))
        {
            _user.ReduceStartProp(propType, num);
            _selectedStartPropDict.Remove(propType);
        }
    }

    #endregion

    /// <summary>
    /// Limits ShowVersionLow to one alert for the life of this object.
    /// </summary>
    private uint _showVersionLowCount = 0;

    /// <summary>
    /// Setting CanDownloadAtCarrierData re-runs the download status check at once, so the change
    /// applies to the current connection.
    /// </summary>
    private bool _canDownloadAtCarrierData = false;
    /// <summary>
    /// 当前是否可以使用蜂窝数据下载
    /// </summary>
    public bool CanDownloadAtCarrierData
    {
        get { return _canDownloadAtCarrierData; }
        set
        {
            _canDownloadAtCarrierData = value;
            UpdateDownloadResourceStatus();
        }
    }

    /// <summary>
    /// Failed downloads are tracked with the error type as an integer code; completed ones use code
    /// 0 and no message.
    /// </summary>
    public void OnAssetDownloadFailed(AssetDownloader.ErrorType error, AssetInfo info, string errorMessage)
    {
        Tracker.Instance.TrackADDownloadResult((int)error, info, errorMessage);
    }

    public void OnAssetDownloadComplete(AssetInfo info)
    {
        Tracker.Instance.TrackADDownloadResult(0, info, null);
    }

    /// <summary>
    /// Only sets a flag; the next Update performs the re-prioritisation.
    /// </summary>
    public void MarkUpdateMapResouceAssetsDownloaderByCurrUser()
    {
        _currUserModelTaskChanged = true;
    }

    // 设置下载顺序，本来应该是在AssetBundleManager里面处理的，但是目前AssetBundleManager是点对点设计的，还是放在游戏里面来设置
    public void UpdateABResouceAssetsOrder()
    {
        // Walks the areas from last to first, raising the missing-asset priority of each.
        AreaConfig areaConfigCurrent = AreaConfig.Current;
        for (int i = areaConfigCurrent.items.Count - 1; i > -1; i--)
        {
            areaConfigCurrent.items[i].SetMissingAssetsHighestPriority();
        }

        // Low-memory devices also prioritise and start downloading each small necessary bundle
        // that is still missing.
        if (GameConfig.IsLowMemoryDevice())
        {
            for (int i = 0; i < RoomAbInfo.AB_SMALL_NECESSARY_NAMES.Length; i++)
            {
                // Names are lowercased in place in the shared static array before being passed to
                // the manager.
                RoomAbInfo.AB_SMALL_NECESSARY_NAMES[i] = RoomAbInfo.AB_SMALL_NECESSARY_NAMES[i].ToLower();
                if (AssetBundleManager.Instance.HasMissingAssets(true, RoomAbInfo.AB_SMALL_NECESSARY_NAMES[i]))
                {
                    AssetBundleManager.Instance.SetMissingAssetsHighestPriority(true, RoomAbInfo.AB_SMALL_NECESSARY_NAMES[i]);
                    AssetBundleManager.Instance.DownloadMissingAssets(true, RoomAbInfo.AB_SMALL_NECESSARY_NAMES[i]);
                }
            }
        }
    }

    /// <summary>
    /// 按照好友所达到的最大的场景的顺序，设置下载的优先级
    /// </summary>
    public void UpdateMapResouceAssetsDownloaderByFriends()
    {
        // Needs a loaded user and at least one social friend; otherwise nothing is re-prioritised.
        if (_user == null)
            return;

        List<FriendModel> friendModels = _user.GetFriendsByType(FriendActionType.None, FriendType.Facebook);
        if (friendModels == null || friendModels.Count == 0)
            return;

        // A set collapses friends on the same maximum room, so each area id is processed once.
        HashSet<string> areaIdsOfFriends = new HashSet<string>();
        foreach (FriendModel friend in friendModels)
        {
            areaIdsOfFriends.Add(friend.MaxRoom);
        }

        foreach (string maxRoom in areaIdsOfFriends)
        {
            UpdateMapResouceAssetsDownloader(maxRoom);
        }
    }


    /// <summary>
    /// 设置下载优先级，
    /// </summary>
    /// <param name="maxAreaId">最大的区域id</param>
    /// <param name="preNum">最大区域前多少个也要下载</param>
    public void UpdateMapResouceAssetsDownloader(string maxAreaId, int preNum = 0)
    {
        // Walks areas in config order, starting the missing-asset download of each, until preNum
        // areas past maxAreaId have been handled.
        if (string.IsNullOrEmpty(maxAreaId))
            return;
        preNum = Math.Max(0, preNum);

        // -1 means the target area has not been reached yet; from the target on, num counts areas
        // past it.
        int num = -1;
        AreaConfig areaConfigCurrent = AreaConfig.Current;
        foreach (AreaItem areaItem in areaConfigCurrent.items)
        {
            string path = areaItem.UnlockResourcePath();
            areaItem.DownLoadMissingAsset();

            // With areas A–E, target C and preNum 1: A, B and C download with num set to 0 at C, D
            // gives num 1 and the loop stops, so A–D download; an id not in the list downloads
            // every area.
            if (areaItem.id == maxAreaId)
            {
                num = 0;
            }
            else if (num >= 0)
            {
                num++;
            }

            if (preNum == num)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Same walk as the string overload, but the anchor is the first area that is not active for
    /// the user.
    /// </summary>
    public void UpdateMapResouceAssetsDownloader(UserModel user, int preNum = 0)
    {
        if (user == null)
            return;
        preNum = Math.Max(0, preNum);

        int num = -1;
        AreaConfig areaConfigCurrent = AreaConfig.Current;
        foreach (AreaItem areaItem in areaConfigCurrent.items)
        {
            string path = areaItem.UnlockResourcePath();
            areaItem.DownLoadMissingAsset();

            // The num < 0 check fixes the anchor at the first inactive area; later inactive ones
            // only advance the count. Update uses preNum 1, so every area up to the first inactive
            // one plus one more downloads.
            if (num < 0 && !areaItem.IsActive(user))
            {
                num = 0;
            }
            else if (num >= 0)
            {
                num++;
            }

            if (preNum == num)
            {
                break;
            }
        }
    }


    /// <summary>
    /// Setting HasDownloadSmallNecessaryAssetBundle re-runs the download status check at once.
    /// </summary>
    private bool _hasDownloadSmallNecessaryAssetBundle = false;
    public bool HasDownloadSmallNecessaryAssetBundle
    {
        get { return _hasDownloadSmallNecessaryAssetBundle; }
        set
        {
            _hasDownloadSmallNecessaryAssetBundle = value;
            UpdateDownloadResourceStatus();
        }
    }

    /// <summary>
    /// 更新资源下载状态
    /// </summary>
    private void UpdateDownloadResourceStatus()
    {
        // Does nothing before launch, so network events that arrive during boot are ignored.
        if (!isLaunched)
            return;

        bool stopDownload = true;
        // The downloading state is read once up front; downloadAction only starts a download when
        // none was running, and clears stopDownload to keep a running one alive.
        bool isDownload = AssetBundleManager.Instance.isDownloadingMissingAssets;
        Action downloadAction = () => {
            stopDownload = false;
            if (!isDownload)
            {
                AssetBundleManager.Instance.StartDownloadMissingAssets();
            }
        };

        // Until the small necessary bundle is marked downloaded, downloading runs whatever the
        // network state.
        if (!HasDownloadSmallNecessaryAssetBundle)
        {
            downloadAction();
        }
        else
        {
            // Afterwards it needs a connection, and either Wi-Fi or permission to use carrier
            // data.
            if (NetworkStatus.Instance.IsConnectivity)
            {
                NetworkStatusConnectType conntype = NetworkStatus.Instance.ConnectType;
                if (conntype == NetworkStatusConnectType.Wifi)
                {
                    downloadAction();
                }
                else if (CanDownloadAtCarrierData)
                {
                    downloadAction();
                }
            }
        }

        // Only a download already running is stopped, and only when no branch above allowed
        // downloading.
        if (stopDownload && isDownload)
        {
            AssetBundleManager.Instance.StopDownloadMissingAssets(false);
        }

        EventManager.ExecuteEvent(ResourceDownloadStatusChange);
    }

    #region FPS

    /// <summary>
    /// Sends the FPS helper's average, warning count, error count and time count for the recorded
    /// event.
    /// </summary>
    public void OnFPSEventRecordFinish(string eventType)
    {
        FPSHelper fpsHelper = FPSHelper.Instance;
        Tracker.Instance.TrackFPS(eventType,
            fpsHelper.EventAverageFPS(),
            fpsHelper.EventWarnFPSCount,
            fpsHelper.EventErrorFPSCount,
            fpsHelper.EventTimeCount);
    }

    #endregion


    /// <summary>
    /// Starts as the launcher; it changes in ChangeScene and in the in-place launcher-to-map path
    /// of GotoMapScene.
    /// </summary>
    private SceneType _currSceneType = SceneType.LauncherScene;
    public SceneType CurrSceneType { get { return _currSceneType; } }

    /// <summary>
    /// Parks objects under this persistent object, inactive, so they survive scene loads until
    /// taken back with GetCashObject.
    /// </summary>
    private Dictionary<string, GameObject> _cashObject = new Dictionary<string, GameObject>();
    /// <summary>
    /// Returns null for an unknown key; a found object is reactivated and removed, so each parked
    /// object can be taken once.
    /// </summary>
    public GameObject GetCashObject(string key)
    {
        GameObject result;
        if (_cashObject.TryGetValue(key, out result))
        {
            result.SetActive(true);
            _cashObject.Remove(key);
        }
        return result;
    }

    /// <summary>
    /// Refuses a duplicate key and returns false, leaving the earlier object parked and the new one
    /// untouched.
    /// </summary>
    public bool AddCashObject(string key, GameObject value)
    {
        if (_cashObject.ContainsKey(key))
        {
            return false;
        }
        _cashObject.Add(key, value);
        value.transform.SetParent(transform, true);
        value.SetActive(false);
        return true;
    }




    /// <summary>
    /// A start value above 0 means the timer is running; 0 means paused. The count holds time
    /// already accumulated.
    /// </summary>
    private long _currSceneTimeStart = 0;
    private long _currSceneTimeCount = 0;

    /// <summary>
    /// Reading while running adds the elapsed time and restarts from now, so each read leaves the
    /// total current.
    /// </summary>
    public long CurrSceneTimeCount
    {
        get
        {
            if (_currSceneTimeStart > 0)
                SetSceneTimeStatus(1);
            return _currSceneTimeCount;
        }
    }

    /// <summary>
    /// 每次进入(重新进入)场景时设为 -1
    /// 场景存在过程中，用户可以通过 设为0 暂停记时或 或 设为1 继续计时
    /// </summary>
    /// <param name="value">-1, 0, 1</param>
    public void SetSceneTimeStatus(int value)
    {
        // Example: reset at 100, pause at 130 adds 30; resume at 200, read at 250 adds 50, giving
        // 80.
        long utcNow = TimeUtil.GetUTCTimestamp(true);
        // Any negative value resets the count and starts timing from now.
        if (value < 0)
        {
            _currSceneTimeCount = 0;
            _currSceneTimeStart = utcNow;
        }
        else if (value == 0)
        {
            // Pausing an already paused timer adds nothing.
            if (_currSceneTimeStart > 0)
            {
                _currSceneTimeCount += (utcNow - _currSceneTimeStart);
            }
            _currSceneTimeStart = 0;
        }
        else
        {
            // Any positive value adds time since the last start when running and restarts from
            // now, so calling it while running is also safe.
            if (_currSceneTimeStart > 0)
            {
                _currSceneTimeCount += (utcNow - _currSceneTimeStart);
            }
            _currSceneTimeStart = utcNow;
        }
    }

    /// <summary>
    /// Blocked while any overlay box is open or loading tips are showing; only the launcher and map
    /// scenes can allow notices.
    /// </summary>
    public bool CanShowNoticeBox()
    {
        if (UIBoxOverlay.HasBox())
            return false;

        if (LoadingTips.Instance != null && LoadingTips.Instance.isLoading)
            return false;

        // On the launcher a notice needs a completed launch and an active launcher.
        if (CurrSceneType == SceneType.LauncherScene)
        {
            return isLaunched && Launcher.active;
        }
        else if (CurrSceneType == SceneType.MapScene)
        {
            // On the map it needs a normal environment, no visit action, a cutscene manager and no
            // blocking cutscene.
            return HopEnvController.Current.Status == HopEnvStatus.Normal && !HopEnvController.Current.IsVisitAction &&
                CutsceneManager.Current != null && !CutsceneManager.Current.Has(CutsceneStartType.Block);
        }
        return false;
    }

    /// <summary>
    /// Shown at most once per session, and only when a notice box can be shown; returns whether it
    /// was shown.
    /// </summary>
    public bool ShowVersionLow()
    {
        if (_showVersionLowCount != 0)
            return false;

        if (!CanShowNoticeBox())
            return false;

        // The counter is bumped before the alert so a re-entrant call cannot show it twice.
        _showVersionLowCount++;
        AlertInfo info = new AlertInfo();
        info.content = LangConfig.Current.GetLangByKey("notice.sync.disable");
        // Every way of closing the alert opens the store.
        info.escapeEvent = info.onCancel = info.onClose = info.onEnsure = GotoStore;
        PopupPanelManager.Current.ShowAlert(PopupPanelType.Alert_UserDataDisSyncable, info, AlertType.Close);
        return true;
    }


    /// <summary>
    /// One-shot flag: ShowSyncChoose clears it, and ActiveShowSyncChoose sets it again when the app
    /// is paused.
    /// </summary>
    private bool _canShowSyncChoose = true;
    public bool CanShowSyncChoose { get { return _canShowSyncChoose; } }

    public void ActiveShowSyncChoose()
    {
        _canShowSyncChoose = true;
    }
    /// <summary>
    /// Returns false without clearing the flag when no notice box can be shown, so a later call can
    /// still show the choice.
    /// </summary>
    public bool ShowSyncChoose(MTJSONObject serverJS)
    {
        if (!_canShowSyncChoose || !CanShowNoticeBox())
            return false;
        _canShowSyncChoose = false;
        PopupPanelManager.Current.ShowUserSyncChooseBox(serverJS);
        return true;
    }


    /// <summary>
    /// Set to the outgoing scene at the start of ChangeScene; LoadLevelBefore uses it to park map
    /// areas after leaving the map.
    /// </summary>
    public SceneType LastSceneType { get; private set; }

    /// <summary>
    /// 场景Level
    /// </summary>
    public int currLevel = -1;
    /// <summary>
    /// Holds the status of the level being played; GotoLevelScene sets it and ExitScene clears it
    /// when leaving a level.
    /// </summary>
    private LevelStatus _currLevelStatus = null;
    public LevelStatus CurrLevelStatus { get { return _currLevelStatus; } }

    private GameResult _gameResult = GameResult.Quit;
    /// <summary>
    /// Assigning the value already held increments the repeat count; a new value resets it. From
    /// Quit: Win gives 0, Win again 1, Win 2, Lose 0.
    /// </summary>
    public GameResult GameResult
    {
        get { return _gameResult; }
        set
        {
            if (_gameResult == value)
                _gameResultCount++;
            else
            {
                _gameResult = value;
                _gameResultCount = 0;
            }
        }
    }

    private UInt64 _gameResultCount = 0;
    public UInt64 GameResultCount { get { return _gameResultCount; } }
    /// <summary>
    /// Counts every GotoMapScene call that gets past the ban and editor checks.
    /// </summary>
    public UInt64 intoMapCount = 0;


    /// <summary>
    /// Marks the level to edit for the editor and changes scene through the loading screen with
    /// tutorials on.
    /// </summary>
    public void GotoLevelEditorScene(int level = 0)
    {
        ExitScene();
        TutorManager.Instance.active = true;
        LevelEditor.LevelEditorController.editLevel = level;
        ChangeScene(SceneType.LevelEditorScene);
    }

    /// <summary>
    /// Stores a test level config and seed with tutorials and play tracking off; GotoMapScene then
    /// goes to the editor while the test config is set.
    /// </summary>
    public void TestLevelSeed(int level, int seed, MTJSONObject levelData)
    {
        LevelEditor.LevelEditorController.testLevelConf = new LevelConfig(levelData.dict);
        LevelEditor.LevelEditorController.testLevelSeed = seed;
        TutorManager.Instance.active = false;
        GamePlayTracker.Instance.active = false;
        GotoLevelScene(level);
    }

    /// <summary>
    /// 进入 MapScene
    /// </summary>
    public void GotoMapScene()
    {
        // A banned player is tracked with system language and country code and stays in the
        // current scene.
        if (IsBan())
        {
            Tracker.Instance.Track("ban", new string[] { Application.systemLanguage.ToString(), _currCountryCode });
            return;
        }
        // While a test level config is set, map entry is redirected to the level editor.
        if (LevelEditor.LevelEditorController.testLevelConf != null)
        {
            GotoLevelEditorScene();
            return;
        }


        // ExitScene must run while _currSceneType still names the outgoing scene, since it
        // branches on it.
        ExitScene();
        GameConfig.Instance.CheckUpdate();


        intoMapCount++;


        // From the launcher the map is set up in the open scene instead of loading it: the scene
        // type is switched, the environment initialised and the launcher scene unloaded.
        if (isLauncherScene())
        {
            _currSceneType = SceneType.MapScene;
            SoundManager.Instance.OnSceneSwitched(SceneType.MapScene);
            LoadLevelBefore();
            HopEnvController.Current.InitScene(true);
            // The launcher's main camera is turned off before its scene is unloaded.
            Camera.main.gameObject.SetActive(false);
            // Unused assets are released only after the launcher scene has finished unloading.
            StartCoroutine(OnUnloadSceneAsync(UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(SceneType.LauncherScene.ToString())));
            Tracker.Instance.Track("enterMap", new string[] { "0" });
            ScientificRevenueManager.Init();
            ActivityManager.Instance.OnEnterMapScene();
        }
        else
        {
            // From any other scene the map loads through the loading screen; the tracked value
            // tells this path apart from the launcher one.
            ChangeScene(SceneType.MapScene);
            Tracker.Instance.Track("enterMap", new string[] { "1" });
        }
    }

    /// <summary>
    /// Polls each frame until the unload is done, then frees unused assets.
    /// </summary>
    IEnumerator OnUnloadSceneAsync(AsyncOperation async)
    {
        while (!async.isDone)
            yield return null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 进入 LauncherScene
    /// </summary>
    public void GotoLauncherScene()
    {
        // Returns to the launcher with a direct scene load and no loading screen.
        ExitScene();
        ChangeScene(SceneType.LauncherScene, false);
    }


    /// <summary>
    /// 进入 LevelScene
    /// </summary>
    public void GotoLevelScene(int level)
    {
        // ExitScene clears any previous level status when leaving a level, so a fresh one is
        // chosen below.
        ExitScene();
        currLevel = level;
        // Outside the test level, the user's main status is reused for its level, or the bonus
        // status for the bonus level.
        if (LevelEditor.LevelEditorController.testLevelConf == null)
        {
            if (level == User.LevelStatus.Level)
                _currLevelStatus = User.LevelStatus;
            else if (level == BonusDataManager.Instance.BonusLevelStatus.Level) {
                _currLevelStatus = BonusDataManager.Instance.BonusLevelStatus;
            }
        }
        // Any other level, or a test level, gets a new status for the user.
        if (_currLevelStatus == null)
        {
            _currLevelStatus = new LevelStatus(User, level);
        }
        ChangeScene(SceneType.LevelScene);
    }


    /// <summary>
    /// 判断当前场景是否为LauncherScene
    /// </summary>
    /// <returns>是否为LauncherScene</returns>
    public bool isLauncherScene()
    {
        return _currSceneType == SceneType.LauncherScene;
    }

    /// <summary>
    /// 判断当前场景是否为LevelScene
    /// </summary>
    /// <returns>是否为LevelScene</returns>
    public bool isLevelScene()
    {
        return _currSceneType == SceneType.LevelScene;
    }

    /// <summary>
    /// 判断当前场景是否为LevelEditorScene
    /// </summary>
    /// <returns>是否为LevelEditorScene</returns>
    public bool isLevelEditorScene()
    {
        return _currSceneType == SceneType.LevelEditorScene;
    }

    /// <summary>
    /// 判断当前场景是否为MapScene
    /// </summary>
    /// <returns>是否为MapScene</returns>
    public bool isMapScene()
    {
        return _currSceneType == SceneType.MapScene;
    }

    /// <summary>
    /// False while a loading screen is up, even if the scene type is already the map.
    /// </summary>
    public bool IsActiveMapScene()
    {
        return !_hasLoadingScene && _currSceneType == SceneType.MapScene;
    }

    /// <summary>
    /// Closes the open FPS record, updates the outgoing scene's state and clears queued order
    /// actions.
    /// </summary>
    private void ExitScene()
    {
        FPSHelper.Instance.EndEventRecord();

        // Leaving a level remembers whether it was passed, and a passed status is reset to the
        // next level before it is dropped.
        if (isLevelScene())
        {
            TutorManager.UnRegist("level");
            _currLevelStatus.IsLastPass = _currLevelStatus.IsPass;
            if (_currLevelStatus.IsPass)
            {
                //重置关卡状态
                int targetLevel = _currLevelStatus.Level + 1;
                 // A passed bonus level resets to the level from the bonus manager instead of the
                 // one after it.
                 if(_currLevelStatus == BonusDataManager.Instance.BonusLevelStatus)
                     targetLevel = BonusDataManager.Instance.GetBonusLevel();
                _currLevelStatus.Reset(targetLevel);
            }

            currLevel = -1;
            _currLevelStatus = null;

        }
        else if (isMapScene())
        {
            TutorManager.UnRegist("map");
            // Reading CurrSceneTimeCount folds in time up to now before it is tracked.
            Tracker.Instance.TrackLevelMap(CurrSceneTimeCount);
        }

        // 清除所有的顺序执行公共事件
        OrderActionManager.ClearActions();
    }

    /// <summary>
    /// True from a loading-screen scene change until OnLoadingSceneFinish is called.
    /// </summary>
    private bool _hasLoadingScene;

    /// <summary>
    /// 切换场景 主要用于切换mapscene和 levelscene 时
    /// </summary>
    /// <param name="type">场景类型</param>
    /// <param name="loading">是否需要加载过渡场景</param>
    private void ChangeScene(SceneType type, bool loading = true)
    {
        // The outgoing type is kept as LastSceneType before the target type is stored.
        LastSceneType = _currSceneType;
        _currSceneType = type;
        // The loading path shows loading tips first and loads the loading scene when they finish;
        // the direct path loads the target scene now.
        if (loading)
        {
            _hasLoadingScene = true;
            FPSHelper.Instance.StartEventRecord(SceneType.LoadingScene.ToString());
            LoadingTips.Instance.Show(true, ChangeSceneLoadingShowFinished);
        }
        else
        {
            LoadLevelBefore();
            // The scene is loaded by the enum's name, so scene names must match the SceneType
            // names.
            UnityEngine.SceneManagement.SceneManager.LoadScene(type.ToString());
        }
    }

    /// <summary>
    /// Clears the loading flag so IsActiveMapScene can report the map as active.
    /// </summary>
    public void OnLoadingSceneFinish()
    {
        _hasLoadingScene = false;
    }

    /// <summary>
    /// Runs after the loading tips appear; the loading scene is loaded rather than the target.
    /// </summary>
    private void ChangeSceneLoadingShowFinished()
    {
        LoadLevelBefore();
        //关卡编辑器模式需要不断加载场景，会造成当前场景的action对象泄漏，
        //似乎没有什么更好的方法释放cs/asset文件，暂时方法：清除当前所有action对象
        if(IsCheat && LastSceneType == SceneType.LevelScene && _currSceneType == SceneType.LevelEditorScene)
            MTActionManager.Instance.RemoveAllActions();
        // The target type is already in _currSceneType for whatever runs in the loading scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.LoadingScene.ToString());
    }

    /// <summary>
    /// Runs before every scene load to save data and reset shared UI state.
    /// </summary>
    private void LoadLevelBefore()
    {
        // After leaving the map, each map area has CashGameObject called on it.
        if (LastSceneType == SceneType.MapScene)
        {
            foreach (var dict in MapManager.Current.mapArea)
            {
                dict.Value.CashGameObject();
            }
        }

        // The timer restarts for the incoming scene before data is saved.
        SetSceneTimeStatus(-1);
        SaveData();
        PopupPanelManager.Current.Reset();
        UIManager.Instance.ResetUIHierarchy();
        UserInfo.Current.Reset();
    }

    /// <summary>
    /// Per-frame work only starts once the launch has completed.
    /// </summary>
    void Update()
    {
        if (!_isLaunched)
            return;

        // AdjustHelper.Login is called every frame with the user's install time.
        if (_adjustHelper != null)
            _adjustHelper.Login(User.InstallTime);

        // The flag is cleared first, so each request re-prioritises downloads only once.
        if (_currUserModelTaskChanged && _user != null)
        {
            _currUserModelTaskChanged = false;
            UpdateMapResouceAssetsDownloader(_user, 1);
        }

        if (_user != null)
        {
            // The dirty flag is cleared only when the server helper reports starting a sync;
            // otherwise it retries next frame.
            if (_userDataSyncIsDirty && GameServerHelper.Instance.SyncCurrUserData())
            {
                _userDataSyncIsDirty = false;
            }
            _user.EnergyStatus.RecoverLife(false);
            // At day end the user is logged out with the true flag.
            if (TimeUtil.IsDayEnd(DateTime.Now))
                _user.OnUserLogout(true);
        }

        // Queued order actions run only while a notice box could be shown.
        if (CanShowNoticeBox())
            OrderActionManager.ExecuteActions();
    }

    /// <summary>
    /// Marks that user data should be sent to the server; Update clears it once a sync starts.
    /// </summary>
    private bool _userDataSyncIsDirty = false;
    /// <summary>
    /// Also flags the user model itself, so it needs a loaded user.
    /// </summary>
    public void MarkUserDataSyncIsDirty()
    {
        _userDataSyncIsDirty = true;
        _user.SyncIsDirty = true;
    }

    /// <summary>
    /// Ignored while a sync is in progress, and leaves the user model's own flag as it is.
    /// </summary>
    public void MarkSyncUserData()
    {
        if (GameServerHelper.Instance.IsSyncing)
            return;
        _userDataSyncIsDirty = true;
    }

    /// <summary>
    /// 保存用户数据
    /// </summary>
    bool isEncry = true; // 是否加密
    /// <summary>
    /// Writes the whole user model as local JSON to user.db; with no user nothing is written.
    /// </summary>
    public void SaveData()
    {
        if (_user == null)
            return;
        string path = Application.persistentDataPath + "/user.db";          // 玩家的数据

        string jstr = _user.SerializeToJson(UserDataSerializeType.Local).ToString();
        // InitUser always decrypts with mtcryKey, so this flag and the load path must stay in
        // step.
        if (isEncry)
        {
            byte[] byteData = MTXXTea.Encrypt(jstr, mtcryKey);
            FileUtil.SafeWriteAllBytes(path, byteData);
        }
        else
        {
            FileUtil.SafeWriteAllText(path, jstr);
        }
    }



    /// <summary>
    /// Pausing marks a sync, pauses the scene timer, logs out, re-arms the sync choice prompt and
    /// saves; resuming restarts the timer and logs in.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            MarkSyncUserData();
            SetSceneTimeStatus(0);
            if (_user != null)
                _user.OnUserLogout(false);
            ActiveShowSyncChoose();
            SaveData();
        }
        else
        {
            SetSceneTimeStatus(1);
            if (_user != null)
                _user.OnUserLogin(false);
        }
    }

    /// <summary>
    /// Listeners hear the quit event before the user is logged out and data is saved.
    /// </summary>
    void OnApplicationQuit()
    {
        EventManager.ExecuteEvent(EVENT_ON_PREPARE_QUIT_GAME);
        if (_user != null)
            _user.OnUserLogout(false);
        SaveData();
    }

    /// <summary>
    /// True only when a ValsaZo instance exists and reports Authorized.
    /// </summary>
    public bool IsCheat
    {
        get { return ValsaZo.Instance != null && ValsaZo.Instance.Authorized; }
    }



    /// <summary>
    /// Adds the ValsaZo component, keyed by the tracker id, and tries local authorization before
    /// the game initialises.
    /// </summary>
    private void InitCheat()
    {
        ValsaZo cheat = gameObject.AddComponent<ValsaZo>();
        cheat.baseUrl = "http://ct.game.example/cheat";
        cheat.appId = "YOUR_CHEAT_APP_ID";
        cheat.UserId = Tracker.Instance.TrackId.id;
        cheat.TryLocalGetAuth();
        // Registers this object to receive OnAuthorChanged through the listener interface.
        cheat.AddListener(this);
        Cheat.Current.UpdateActive();
    }

    void ValsaZoListener.OnAuthorChanged(bool beforeAuthorized, bool newAuthorized)
    {
        // 认证情况和之前不一致
        if (newAuthorized != beforeAuthorized)
        {
            if (newAuthorized)
            {
                // 作弊方式变更埋点
                Tracker.Instance.TrackCheatOpen();
            }

            // 强制启用作弊服务器，必须在埋点统计前执行
            GameConfig.useCheatServer = true;

            // 提示重启客户端
            QuitGameWithAlert(PopupPanelType.Alert_CheatAuthChanged, "Cheat Changed!");
        }
    }

    /// <summary>
    /// Opens the store page for this app's identifier via the market URL scheme.
    /// </summary>
    public void GotoStore()
    {
        Application.OpenURL(string.Format("market://details?id={0}", Application.identifier));
    }

    /// <summary>
    /// The OK action reloads the map through GotoMapScene.
    /// </summary>
    public void ReloadingMapSceneWithAlert(PopupPanelType type, string info)
    {
        AlertInfo alertInfo = new AlertInfo();
        alertInfo.content = info;
        alertInfo.onEnsure = GotoMapScene;
        PopupPanelManager.Current.ShowAlert(type, alertInfo, AlertType.CloseOK);
    }

    /// <summary>
    /// Every way of closing the alert quits the game.
    /// </summary>
    public void QuitGameWithAlert(PopupPanelType type, string info)
    {
        AlertInfo alertInfo = new AlertInfo();
        alertInfo.content = info;
        alertInfo.escapeEvent = alertInfo.onCancel = alertInfo.onClose = alertInfo.onEnsure = QuitGame;
        PopupPanelManager.Current.ShowAlert(type, alertInfo, AlertType.Close);
    }

    /// <summary>
    /// Clears the active flag and broadcasts the will-quit event before asking the application to
    /// quit.
    /// </summary>
    public static void QuitGame()
    {
        _gameIsActive = false;
        EventManager.ExecuteEvent("Application_Will_Quit");
        Application.Quit();
    }


    /// <summary>
    /// Hold the device resolution captured on the first ChangeResolution call; -1 until then.
    /// </summary>
    private int _defultResultionW = -1;
    private int _defultResultionH = -1;
    public int DefultResultionW
    {
        get { return _defultResultionW; }
    }

    public int DefultResultionH
    {
        get { return _defultResultionH; }
    }

    /// <summary>
    /// Tracks whether the default resolution is in use; each ChangeResolution call switches between
    /// the reduced and default resolutions.
    /// </summary>
    private bool _currIsDefultResultion = true;
    /// <summary>
    /// Does nothing when the debug panel requests the default resolution.
    /// </summary>
    public void ChangeResolution()
    {
        if (CheatPanel.useDefaultResolution)
            return;

        if (_defultResultionW == -1)
        {
            _defultResultionW = Screen.currentResolution.width;
            _defultResultionH = Screen.currentResolution.height;
        }

        // Fits the 1728 by 972 target to the device's aspect ratio by widening or heightening it.
        if (_currIsDefultResultion)
        {
            int dw = Screen.currentResolution.width;
            int dh = Screen.currentResolution.height;
            int rw = 1728;
            int rh = 972;
            float rratio = (float)rw / (float)rh;
            float dratio = (float)dw / (float)dh;
            // Example: a 2400 by 1080 device is wider, so the width becomes 972 × 2400 / 1080 =
            // 2160 and the height stays 972.
            if(rratio < dratio)
            {
                rw = Mathf.FloorToInt(rh * dratio);
            }
            else if(rratio > dratio)
            {
                rh = Mathf.FloorToInt(rw / dratio);
            }

            // Only applied when it lowers the resolution; here 2160 / 2400 = 0.9, so 2160 by 972
            // is set, but a device at or below the target is left unchanged.
            float scale = (float)rw / dw;
            if(scale < 1)
            {
                Screen.SetResolution(rw, rh, true);
                _currIsDefultResultion = false;
            }
        }
        else
        {
            // Restores the device resolution saved on the first call.
            Screen.SetResolution(_defultResultionW, _defultResultionH, true);
            _currIsDefultResultion = true;
        }
    }
}
