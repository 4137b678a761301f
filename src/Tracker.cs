/*
 * Reports gameplay, economy, social, ad and event analytics by turning each call's arguments plus
 * live game state into an ordered list of strings under a fixed event name. Most methods pass the
 * player's level as an int, so they bind to the inherited Track overload that takes a level, the
 * same one the string-only wrapper forwards to. Shared context is read at call time from the game
 * manager, the level controller and network status. Currency and prop holdings are flattened into
 * dotted and semicolon-separated strings. TrackPay instead builds and returns a message for the
 * caller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex;
using QuabeRex.Actions;
using QuabeRex.Purchase;

public class Tracker : MTTracker
{
    #region 单例
    /// <summary>
    /// Each access asks SingleObject for the Tracker rather than holding its own reference.
    /// </summary>
    public static Tracker Instance
    {
        get
        {
            Tracker tracker = SingleObject.Get<Tracker>();
            return tracker;
        }
    }

    /// <summary>
    /// Exposes the inherited _confVersion field for reading and writing.
    /// </summary>
    public int confVersion
    {
        get { return _confVersion; }
        set { _confVersion = value; }
    }
    #endregion

    #region 统计信息
    /// <summary>
    /// Prefers the level currently being played. When none is active (currLevel is -1) it reports
    /// the next level to unlock, so a user whose CurrMaxLevel is 12 reports 13. Without a game
    /// manager it reports 0.
    /// </summary>
    private int UserLevel
    {
        get
        {
            if (GameManager.Instance != null)
            {
                if (GameManager.Instance.currLevel != -1)
                {
                    return GameManager.Instance.currLevel;
                }

                if (GameManager.Instance.User != null)
                {
                    return GameManager.Instance.User.CurrMaxLevel + 1;
                }
            }

            return 0;
        }
    }

    private int NetStatus
    {
        get
        {
            return (int) NetworkStatus.Instance.ConnectType;
        }
    }

    /// <summary>
    /// Encoded as 0 inside the level scene and 1 everywhere else.
    /// </summary>
    private int CurrSenceType
    {
        get
        {
            if (GameManager.Instance.isLevelScene())
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Yields -1 when no level is loaded, so item use outside a level can be told apart from use
    /// with zero moves left.
    /// </summary>
    private int CurrLeftMoves
    {
        get
        {
            if (LevelController.Current != null && LevelController.Current.level != null)
            {
                return LevelController.Current.level.moves;
            }

            return -1;
        }
    }

    private HashSet<string> _fbIdForDebugRequest = new HashSet<string>();
    private HashSet<string> _fbIdForDebugDownloadError = new HashSet<string>();

    public enum GetFacebookPicAction
    {
        Request = 0,
        DownloadError = 1,
    }

    public enum GetFacebookPicLocation
    {
        None = 0,
        SocialPanel = 1,
        SendOrRequestEnergyPanel = 2,
        MailBox = 3,
        VisitFriend = 4,
        RefreshPicRersistant1 = 5,
        RefreshPicRersistant2 = 6,
        RefreshPicRersistant3 = 7,
        PlayerFbId = 8,
        CheckDownloadPicture = 9,
    }
    #endregion

    #region 公共信息
    /// <summary>
    /// Always emits the same four props in a fixed order, as "id.count" pairs joined by ';' with no
    /// trailing separator. Counts of 3, 0, 0 and 1 give four pairs carrying those counts in that
    /// order.
    /// </summary>
    public string GetPropsInfo(Dictionary<string, int> props)
    {
        string propInfo = string.Empty;
        string[] propIds = new string[]
            {
                UserModel.GetSystemId(SysteItemType.StartProp, StartPropType.Stripe),
                UserModel.GetSystemId(SysteItemType.StartProp, StartPropType.Square),
                UserModel.GetSystemId(SysteItemType.StartProp, StartPropType.ColorBomb),
                UserModel.GetSystemId(SysteItemType.Prop, PropsType.Spoon)
            };

        for (int i = 0, max = propIds.Length; i < max; ++i)
        {
            int num = 0;
            // A prop absent from the dictionary is reported with count 0 rather than omitted, so
            // the field layout never changes.
            if (props.ContainsKey(propIds[i]))
            {
                num = props[propIds[i]];
            }

            propInfo += string.Format("{0}.{1}", propIds[i], num);
            if (i < max - 1)
            {
                propInfo += ";";
            }
        }

        return propInfo;
    }

    /// <summary>
    /// Reads the user's prop counts through PropsValue(true) and formats them like the dictionary
    /// overload.
    /// </summary>
    public string GetPropsInfo(UserModel user)
    {
        return GetPropsInfo(user.PropsValue(true));
    }
    #endregion

    #region 特定统计
    /// <summary>
    /// Does not call Track. It builds a single pay item with BuildTrackItem and returns the message
    /// from BuildTrackMessage, leaving its use to the caller.
    /// </summary>
    public Dictionary<string, object> TrackPay(int diamondNum, int diamondNumLeft, int cost, string currency, string sourceVia, string iapName, string iapKey)
    {
        string strDiamondNum = string.Format("{0}", diamondNum);
        string strLeftNum = string.Format("{0}", diamondNumLeft);
        // The price joins amount and currency with a dot; a cost of 499 in USD becomes "499.USD".
        string price = string.Format("{0}.{1}", cost, currency);
        string senceType = string.Format("{0}", CurrSenceType);

        string strIapKey = string.Format("{0}", iapKey);

        var items = new List<TrackItem>();
        items.Add(BuildTrackItem("pay", UserLevel, true, strDiamondNum, strLeftNum, price, sourceVia, iapName, senceType, strIapKey));

        return BuildTrackMessage(items);
    }

    /// <summary>
    /// The purchase result enum is sent by its name through ToString.
    /// </summary>
    public void TrackPayFailed(string sourceVia, string iapName, string iapKey, MTPurchaseResult result)
    {
        Track("shopFailed", UserLevel, sourceVia, iapName, iapKey, result.ToString());
    }

    public override void TrackInstall()
    {
        base.TrackInstall();
    }

    /// <summary>
    /// Callers passing only strings get the current UserLevel inserted as the level argument.
    /// </summary>
    public void Track(string action, params string[] v)
    {
        base.Track(action, UserLevel, v);
    }

    public void CheckTrackChangeId()
    {
        DeviceID deviceId = NativeUtil.GetDeviceIdentifier();
        // The event is sent only when the native device id differs from the tracking id and the
        // user model's AddTrackChangeId returns true for it.
        if (deviceId != null && deviceId.id != TrackId.id)
        {
            if (GameManager.Instance.User.AddTrackChangeId(deviceId.id))
            {
                Track("changeID", UserLevel, deviceId.id);
            }
        }
    }

    public void TrackLogin(int type)
    {
        var currUser = GameManager.Instance.User;
        // Energy and cash share one field as "energy.cash"; 5 energy and 120 cash give "5.120".
        string jewel = string.Format("{0}.{1}", currUser.EnergyStatus.Energy, currUser.Cash);
        string prop = GetPropsInfo(currUser);
        string offeng = currUser.EnergyStatus.OfflineEnergyRecover.ToString();
        // The UTC timestamp is truncated to an int before formatting.
        string time = ((int)TimeUtil.GetUTCTimestamp()).ToString();

        // The fifth value slot is deliberately sent empty to keep later fields at fixed positions.
        Track("login", UserLevel, jewel, prop, offeng, type.ToString(), string.Empty, NetStatus.ToString(), time);
    }

    public void TrackBackground(double onlineTime, double todayOnlineTime)
    {
        UserModel currUser = GameManager.Instance.User;
        // Nothing is sent without a user, since the energy, cash and prop fields all depend on it.
        if (currUser == null)
        {
            return;
        }
        string jewel = string.Format("{0}.{1}", currUser.EnergyStatus.Energy, currUser.Cash);
        string prop = GetPropsInfo(currUser);

        // Seconds are cast to int, which truncates toward zero; 125.9 becomes "125".
        string onlineTimeInt = string.Empty + (int)onlineTime;
        string todayOnlineTimeInt = string.Empty + (int)todayOnlineTime;

        Track("background", UserLevel, jewel, prop, onlineTimeInt, todayOnlineTimeInt);
    }

    public void TrackCrashReport(string type, string className, string methodName, string data)
    {
        Track("crash_report", UserLevel, type, className, methodName, data);
    }

    public void TrackSyncChoose(bool chooseServer, string localData, string serverData)
    {
        Track("syncChoose", UserLevel, chooseServer ? "1" : "0", localData, serverData);
    }

    public void TrackCheatOpen()
    {
        Track("damnit", UserLevel);
    }

    public void TrackShowPlay(int action)
    {
        Track("play", UserLevel, action.ToString());
    }

    public void TrackLevelStart(LevelModeInfo info, int seedId)
    {
        UserModel currUser = GameManager.Instance.User;
        var name = string.Format("{0}.{1}", currUser.EnergyStatus.Energy, currUser.Cash);
        var v2 = GetPropsInfo(currUser);
        var showStartBoxReason = PopupPanelManager.Current.GetShowStartBoxReason();
        var v3 = ((int)showStartBoxReason).ToString();

        var levelMode = info.GetLevelModeType();
        // The level mode is encoded as 1 for FindEnvelope, 2 for FindAntique, 3 for FindMice and 0
        // for any other mode.
        var v4 = 0;
        if (levelMode == LevelModeType.FindEnvelope)
        {
            v4 = 1;
        }
        else if(levelMode == LevelModeType.FindAntique)
        {
            v4 = 2;
        }
        else if(levelMode == LevelModeType.FindMice)
        {
            v4 = 3;
        }
        var v4Str = v4.ToString();
        var v5 = seedId.ToString();

        Track("levelStart", UserLevel, name, v2, v3, v4Str, v5);
    }

    public void TrackLevelEnd(LevelLog lvLog)
    {
        UserModel currUser = GameManager.Instance.User;
        var name = string.Format("{0}.{1}", currUser.EnergyStatus.Energy, currUser.Cash);
        var v2 = GetPropsInfo(currUser);
        // Only reports whether any prop was used in the level ("1" or "0"), not how many.
        var v3 = lvLog.numProps > 0 ? "1" : "0";
        var v4 = ((int)lvLog.result).ToString();
        var v5 = string.Format("{0}.{1}",lvLog.challengeCount, lvLog.coinObtained);
        var v6 = string.Format("{0}", lvLog.targetInfo);
        // Moves are packed as "left.addFive.initial"; 4 left, 5 added and 20 initial give
        // "4.5.20".
        var v7 = string.Format("{0}.{1}.{2}", lvLog.moveStepLeft, lvLog.addFiveStep, lvLog.initMoves);
        var v8 = lvLog.seedId.ToString();

        // Uses the level recorded in the log rather than UserLevel, so the event keeps the level
        // that was actually played.
        Track("levelEnd", lvLog.level, name, v2, v3, v4, v5, v6, v7, v8);
    }

    public void TrackLevelDetail(LevelLog lvLog)
    {
        var time = lvLog.timePassed.ToString();
        var attemptDetail = string.Format("{0}.{1}.{2}.{3}", lvLog.bombCreated, lvLog.bombRound,
                                          lvLog.shuffleCount, lvLog.failedOperation);
        string step = string.Empty;
        // The streak counts are joined with dots, so [3, 1, 4] gives "3.1.4" and an empty array
        // gives an empty string.
        for (int i = 0; i < lvLog.continuousElim.Length; i++)
        {
            step += lvLog.continuousElim[i];
            if (i != lvLog.continuousElim.Length - 1)
            {
                step += ".";
            }
        }
        var v5 = lvLog.seedId.ToString();

        Track("levelDetail", UserLevel, time, attemptDetail, step, v5);
    }

    public void TrackTutor(int tutorId, int on_off, int match3_map)
    {
        Track("newguide", UserLevel, tutorId.ToString(), on_off.ToString(), match3_map.ToString());
    }

    public void TrackGetEnergy(int num, TrackGotSource source)
    {
        Track("gotEnergy", UserLevel, num.ToString(), source.ToString());
    }

    public void TrackGotCash(int num, TrackGotSource source, int numLeft)
    {
        Track("gotCash", UserLevel,
              num.ToString(),
              source.ToString(),
              numLeft.ToString());
    }

    public void TrackStartCutscene(string cutsceneName)
    {
        Track("startCutscene", UserLevel, cutsceneName);
    }

    public void TrackEndCutscene(string name, List<float> skipTimes, float duration)
    {
        // The count field carries every skip, but only the first three skip times are sent;
        // missing ones are empty strings, so the field count stays fixed.
        Track("endCutscene", UserLevel,
              name,
              skipTimes.Count.ToString(),
              duration.ToString(),
              skipTimes.Count > 0 ? skipTimes[0].ToString() : string.Empty,
              skipTimes.Count > 1 ? skipTimes[1].ToString() : string.Empty,
              skipTimes.Count > 2 ? skipTimes[2].ToString() : string.Empty);
    }

    public void TrackUseCash(int num, string sourceType, string v3, int numLeft)
    {
        Track("useCash", UserLevel,
              num.ToString(),
              sourceType,
              v3,
              numLeft.ToString());
    }

    public void TrackGotStar(int num, TrackGotSource source, int numLeft)
    {
        Track("gotStar", UserLevel,
              num.ToString(),
              source.ToString(),
              numLeft.ToString());
    }

    public void TrackUseStar(int num, string type, int numLeft)
    {
        Track("useStar", UserLevel,
              num.ToString(),
              type,
              numLeft.ToString());
    }

    public void TrackGotProp(string id, int num, TrackGotSource source, int numLeft)
    {
        Track("gotItem", UserLevel, id.ToString(), num.ToString(), source.ToString(), numLeft.ToString());
    }

    public void TrackUseProp(string id, int numLeft)
    {
        Track("useItem", UserLevel, id.ToString(), CurrLeftMoves.ToString(), numLeft.ToString());
    }

    public void TrackTaskActive(string id)
    {
        Track("questsAppear", UserLevel, id.ToString());
    }

    public void TrackTaskBuild(string id)
    {
        // The second value counts the user's tasks in Active, Build or Finish status together.
        Track("questsStart", UserLevel, id.ToString(),
              GameManager.Instance.User.GetTasks(TaskStatus.Active, TaskStatus.Build, TaskStatus.Finish).Count.ToString());
    }

    public void TrackTaskFinish(TaskInfo info)
    {
        var taskItem = TaskConfig.Current.GetItem(info.Id);
        int buildTime = taskItem.buildTime;
        // Remaining build time is start plus duration minus now: a start of 1000, duration of 300
        // and now of 1200 give 100. It is negative if the build time had already passed.
        int restBuildTime = (int)(info.SBuildTime + buildTime - TimeUtil.GetUTCTimestamp(true));

        Track("questsFinish", UserLevel, info.Id,
              GameManager.Instance.User.GetTasks(TaskStatus.Finish).Count.ToString(),
              buildTime.ToString(),
              restBuildTime.ToString());
    }

    public void TrackLevelMap(long count)
    {
        Track("leaveMap", UserLevel, count.ToString());
    }

    public void TrackReceivedMail(MailData data)
    {
        Track("receivedMail", UserLevel, data.mailType.ToString(), data.ID, data.Attachment);
    }

    public void TrackReceivedMail(IList<MailData> data)
    {
        // Sends one receivedMail event per mail, in list order.
        foreach (MailData mailData in data)
        {
            TrackReceivedMail(mailData);
        }
    }

    public void TrackClickMail()
    {
        Track("clickMail", UserLevel);
    }

    public void TrackHandleMail(MailData data, int act, int disTime)
    {
        Track("handleMail", UserLevel, data.mailType.ToString(), data.ID, act.ToString(), disTime.ToString());
    }

    public void TrackPastMail(MailData data)
    {
        Track("pastMail", UserLevel, data.mailType.ToString(), data.ID);
    }

    public void TrackSkinCustomize(string objectId, SkinCustomizePanelEntry entry, int chooseCount, int choosedSkinId, bool isSkinNew, bool isSkinChanged, bool isShow, string validSkins)
    {
        Track("hopCompile", UserLevel,
            objectId,
            ((int)entry).ToString(),
            chooseCount.ToString(),
            choosedSkinId.ToString(),
            isSkinNew ? "1" : "0",
            isSkinChanged ? "1" : "0",
            isShow ? "0" : "1",
            validSkins);
    }

	/// <summary>
	/// Opening and closing share the "Dialog" event and are told apart by "1" or "0". Opening
	/// leaves the third field empty, where closing puts its int.
	/// </summary>
	public void TrackPanelOpen(string v1,string v4) {
		Track("Dialog", UserLevel, v1, "1", string.Empty,v4);
	}

	public void TrackPanelClose(string v1,int v3,string v4) {
		Track ("Dialog", UserLevel, v1, "0", v3 + "",v4);
	}

    public void TrackUnlockSkin(string source, string skinId, int index)
    {
        bool hasUnlockTip = false;
        // The unlock-tip flag is set only for the EntrancePainting skin at index 5.
        if (skinId == "EntrancePainting" && index == 5)
        {
            hasUnlockTip = true;
        }
        Track("unlockFurniture", UserLevel, source, skinId, index.ToString(), hasUnlockTip ? "1" : "0");
    }

    public void TrackVisitFriends(VisitFriendType type, bool guid)
    {
        Track("visitFriends", UserLevel, type.ToString(), guid ? "1" : "0");
    }

    public void TrackEvaluation(int action)
    {
    }

    public void TrackNotifySetting(string type)
    {
    }
    #endregion

    #region 社交信息统计
    /// <summary>
    /// Track fb login
    /// </summary>
    /// <param name="id">Fb id</param>
    /// <param name="source">Source</param>
    public void FacebookLogin(string id, SocialTrackSource source)
    {
        Track("fbLogin", UserLevel, id, source.ToString());
    }

    public void FacebookLogout(string id, FBLogoutSource source)
    {
        Track("fbLogout", UserLevel, id, source.ToString());
    }

    public void FriendsCount(int fbFriendsCount, int mmFriendsCount)
    {
        // The event lists the mm friend count before the Facebook count, the reverse of the
        // parameter order.
        Track("friends", UserLevel, mmFriendsCount.ToString(), fbFriendsCount.ToString());
    }

    public void FacebookSendGift(string id, string source, string sendId, string systemId)
    {
    }

    public void FacebookAcceptGift(string id, string source, string acceptId, string systemId)
    {
    }

    public void FriendInvite(string id, SocialTrackSource source, SocialAction action)
    {
        Track("invite", UserLevel, source.ToString(), action.ToString());
    }

    public void AskGift(SysteItemType sysType, object subType, SocialTrackSource source, SocialAction action)
    {
        Track("askGift", UserLevel, UserModel.GetSystemId(sysType, subType), source.ToString(), action.ToString());
    }

    public void SendGift(SysteItemType sysType, object subType, SocialTrackSource source, SocialAction action)
    {
        Track("sendGift", UserLevel, UserModel.GetSystemId(sysType, subType), source.ToString(), action.ToString());
    }

    public void Share(SocialTrackSource source, ShareAction action)
    {
        // The action is sent before the source, unlike most social events here, which send source
        // first.
        Track("share", UserLevel, action.ToString(), source.ToString());
    }

    public void ClickTree(bool isInTutorial)
    {
        Track("clickTree", UserLevel, isInTutorial ? "1" : "0");
    }
    /// <summary>
    /// Tree the information.
    /// </summary>
    /// <param name="treeVersion">1 physical cherry 2 virtual cherry.</param>
    public void TreeInformation(int treeVersion, int realTaps, int fakeTaps)
    {
        Track("treeInformation", UserLevel, treeVersion.ToString(), realTaps.ToString());
    }

    public void AddFriends(AddFriendSource source, SocialAction action)
    {
        Track("addFriends", UserLevel, source.ToString(), action.ToString());
    }

    public void VisitCount(int realVisitCount, int fakeVisitCount)
    {
        Track("visitCounts", UserLevel, realVisitCount.ToString(), fakeVisitCount.ToString());
    }

    public void StartFbLogin(SocialTrackSource source, FBLoginTrackAction action)
    {
        Track("startFbLogin", UserLevel, source.ToString(), action.ToString());
    }
    #endregion


    public void TrackVideoAds(VideoAdsTrackAction action, VideoAdsTrackSource source, string rewards, VideoAdsTrackHideEntryReason hideReason)
    {
        // The provider field is always Applovin. Unity's current internet reachability is appended
        // as the last value.
        Track("ads", UserLevel, VideoAdsTrackProvider.Applovin.ToString(), action.ToString(), source.ToString(), rewards, hideReason.ToString(),
              Application.internetReachability.ToString());
    }

    public void TrackDailybonus(DailyBonusTrackAction action, int totalDayIndex, int cycleDayIndex, string rewards)
    {
        Track("dailybonus", UserLevel, action.ToString(), totalDayIndex.ToString(), cycleDayIndex.ToString(), rewards);
    }

    public void TrackGotUnlimitedEnergy(int timeSeconds, TrackGotSource source)
    {
        Track("gotUnlimitedEnergy", UserLevel, timeSeconds.ToString(), source.ToString());
    }

    public void TrackADDownloadResult(int res, AssetInfo info, string errorMessage = null)
    {
        // A null asset info returns without sending anything.
        if (info == null) return;

        var eventName = info.name;
        var result = res.ToString();
        var netType = NetworkStatus.Instance.ConnectType.ToString();
        var freeDiskSpace = NativeUtil.GetFreeDiskSpace().ToString();
        var hash = info.hash;
        var downloadedSize = info.bytesDownloaded.ToString();

        // Error text and device model with OS are filled only when res is non-zero; a zero result
        // sends nulls in those slots.
        var error = res != 0 ? errorMessage : null;
        var deviceInfo = res != 0 ? (SystemInfo.deviceModel + " " + SystemInfo.operatingSystem) : null;

        Track("abDownload", UserLevel, eventName, result, netType, freeDiskSpace, hash, downloadedSize, error, deviceInfo);
    }

    public void TrackFPS(string sceneType, float averageFPS, ulong warnCount, ulong errorCount, float timeLength)
    {
        // Frame rate and duration are formatted to two decimals, so 58.456 becomes "58.46".
        Track("fps", UserLevel, sceneType, averageFPS.ToString("0.00"), warnCount.ToString(), errorCount.ToString(), timeLength.ToString("0.00"));
    }

    public void TrackPayCheck(PurchaseBillingItem item, string step, int result)
    {
        // The item's message is parsed as JSON. Its channel field decides how the receipt key is
        // extracted, and it is also sent as the last value.
        var messageObj = MTJSON.Deserialize(item.message);
        // 因为发奖后 Google Play Android会提前清除商品数据，无法获取orderId
        // 奖励到账确认统一 用 purchaseToken来做
        var channel = messageObj.GetString("channel");
        var key = PurchaseBillingItem.GetReceiptIdByMessageJson(messageObj, channel);

        // step 是一个参数 不是一个事件，放在尾部，这样容易导出统计
        // 统计脚本上 发奖确认可能有重试和订单取消 需要标明是第几次确定
        Track("payCheck", UserLevel, key, step, result.ToString(), item.iapKey, channel);
    }

    public void TrackGameServerSignError(string message, string signKey, string sign)
    {
        Track("gameServerSignError", UserLevel, message, signKey, sign);
    }

    /// <summary>
    /// Tracks the setting FB head portrait.设置FB头像
    /// </summary>
    /// <param name="location"></param>
    /// <param name="requestFbId"></param>
    /// <param name="errorCode">Error code.</param>
    public void TrackFacebookHeadPortrait(GetFacebookPicAction act, GetFacebookPicLocation location, string requestFbId, string errorCode)
    {
    }
    /// <summary>
    /// 0.08新增统计，打开Easter活动主界面
    /// </summary>
    public void TrackOpenEaster()
    {
        Track("openEaster", UserLevel);
    }
    /// <summary>
    /// 0.08新增统计，Easter活动面板点击和打开的方式
    /// </summary>
    /// <param name="actionType"></param>
    /// <param name="openType"></param>
    public void TrackEasterPanel(TrackEasterDayPanelActionType actionType, TrackEasterDayPanelOpenType openType)
    {
        Track("EasterPanel", UserLevel, ((int)actionType).ToString(), ((int)openType).ToString());
    }
    /// <summary>
    /// 0.08新增统计，领取Easter活动中的奖励
    /// </summary>
    public void TrackGetEasterRewards()
    {
        // Both values are fixed, so every call reports the same reward entry.
        Track("getEasterRewards", UserLevel, "4", SystemRewardType.UnlimitEnergy.ToString());
    }
    /// <summary>
    /// 0.08新增统计，通过游戏获取游戏道具
    /// </summary>
    /// <param name="type"></param>
    public void TrackGetEasterEgg(TrackEasterDayGetEggType type)
    {
        Track("getEasterEgg", UserLevel, "1", ((int)type).ToString());
    }
    /// <summary>
    /// 0.08新增统计，打开Ice活动主界面
    /// </summary>
    public void TrackOpenIceTruck(int activityId)
    {
        Track("openIceTruck", UserLevel, activityId.ToString());
    }
    /// <summary>
    /// 0.08新增统计，Ice活动面板
    /// </summary>
    /// <param name="actionType"></param>
    /// <param name="openType"></param>
    public void TrackIceTruckPanel(int activityId, TrackFoodTruckPanelActionType actionType, TrackFoodTruckPanelOpenType openType)
    {
        Track("IceTruckPanel", UserLevel, ((int)actionType).ToString(), ((int)openType).ToString(), activityId.ToString());
    }
    /// <summary>
    /// 0.08新增统计，领取Ice活动中的奖励
    /// </summary>
    public void TrackGetIceRewards(int activityId, int awardsId, List<SystemAwardItem> awards)
    {
        // Each award becomes its system id, and the ids are joined with ';'; an empty award list
        // sends an empty string.
        int num = awards.Count;
        string[] rewardsItems = new string[num];
        for (int i = 0; i < num; i++)
        {
            rewardsItems[i] = UserModel.GetSystemId(awards[i].type, awards[i].subType);
        }
        Track("getIceRewards", UserLevel,
            awardsId.ToString(),
            string.Join(";", rewardsItems),
            activityId.ToString());
    }

    /// <summary>
    /// [2016.12.07] 0.09 主线 - Piggy Bank新增统计
    /// </summary>
    public void TrackOpenPiggyBank()
    {
        Track("openPiggyBank", UserLevel);
    }
    /// <summary>
    /// [2016.12.07] 0.09 主线 - Piggy Bank新增统计
    /// </summary>
    public void TrackPiggyBankPanel(int action, int openType)
    {
        //PanelType 0 => auto, 1 => "idle panel", 2 => "no coin panel", 3 => "still panel"
        Track("piggyBankPanel", UserLevel, action.ToString(), openType.ToString());
    }
    /// <summary>
    /// [2016.12.07] 0.09 主线 - Piggy Bank新增统计
    /// </summary>
    public void TrackGotPiggyCoin(int money, int total)
    {
        Track("gotPiggyCoin", UserLevel, money.ToString(), total.ToString());
    }
    /// <summary>
    /// [2016.12.07] 0.09 主线 - Piggy Bank新增统计
    /// </summary>
    public void TrackPiggyClick(int action, int buttonType, int panelType)
    {
        Track("piggyClick", UserLevel, action.ToString(), buttonType.ToString(), panelType.ToString());
    }

    /// <summary>
    /// [2017.2.15]0.11气球 - 气球新增统计 - 4000080
    /// </summary>
    /// <param name="userGroup"></param>
    /// <param name="baseAwardsGroup"></param>
    public void TrackOpenBalloon(string userGroup,string baseAwardsGroup)
    {
        // Group identifiers are passed through unchanged as strings.
        Track("openBalloon", UserLevel, userGroup, baseAwardsGroup);
    }
    /// <summary>
    /// [2017.2.15]0.11气球 - 气球新增统计 - 4000081
    /// </summary>
    public void TrackBalloonPanel(string panelType, string popupType)
    {
        Track("balloonPanel", UserLevel, panelType, popupType);
    }
    /// <summary>
    /// [2017.2.15]0.11气球 - 气球新增统计 - 4000083
    /// </summary>
    public void TrackGotBalloonRewards(string userGroup, string period,string awardsType)
    {
        Track("gotBalloonRewards", UserLevel, userGroup, period, awardsType);
    }
    /// <summary>
    /// [2017.2.15]0.11气球 - 气球新增统计 - 4000084
    /// </summary>
    public void TrackGotBalloonBomb(string userGroup, string countThisTime, string countAll)
    {
        Track("gotBalloonBomb", UserLevel, userGroup, countThisTime, countAll);
    }
    /// <summary>
    /// [2017.2.15]0.11气球 - 气球新增统计 - 4000085
    /// </summary>
    public void TrackBalloonKeepPlay(string action)
    {
        Track("balloonKeepPlay", UserLevel, action);
    }
}
