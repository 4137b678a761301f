/*
 * Holds the whole saved state of one player: the signed-in player, or a friend or visit model
 * built for display. It keeps currency, props, tasks, skins, tutorials, friends, timers and a set
 * of plug-in IDataModel objects. Create calls Reset first, which sets defaults and allocates the
 * sub-models, then DeserializeFromJson lays server or local JSON over them. That JSON is first
 * migrated to the current dataVersion by UpdateJson, and for a server override the entries the
 * client does not understand are moved into _dirtyPayload. SerializeToJson writes the state back
 * in a server form or a local form. The _currUser flag decides whether changes reach the global
 * singletons, UI bindings, tracking and sync marking.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class UserModel {
	/// <summary>
	/// Seconds added to a UTC timestamp in RefreshNextTimeResetGetFriendListTime to set the next
	/// forced friend-list refresh; 172800 seconds is 48 hours.
	/// </summary>
	private const int FORCE_RESET_FRIEND_LIST_GAP_TIME = 172800;

	/// <summary>
	/// Schema version stamped on every JSON that SerializeToJson writes. UpdateJson runs migration
	/// steps from the stored version up to this value, so raising it needs a matching new branch in
	/// UpdateJson(ref, int).
	/// </summary>
	private static int dataVersion = 6;

	/// <summary>
	/// Server-side state of the first-connect gift. It stays Unknow after Reset and after the
	/// current user's fbId changes, until it is assigned again; CouldReward1stConnGift only passes
	/// on NotGot.
	/// </summary>
	public enum Got1stConnGiftState {
		Unknow = 0,
		Got = 1,
		NotGot = 2,
	}

	/// <summary>
	/// Set to Unknow by Reset and by the fbId setter. It counts as claimed in SerializeToJson when
	/// it equals Got.
	/// </summary>
	public Got1stConnGiftState got1stConnGiftServer;
	/// <summary>
	/// Client-side claim flag. It is read only from local JSON, with false as the default, and is
	/// written as true if either this flag or the server state says the gift was taken.
	/// </summary>
	public bool got1stConnGiftClient;

	/// <summary>
	/// True only for the signed-in player's model. Visit models from GenerateVisit pass false, so
	/// their changes skip ModelBinder, Tracker, GameManager, mail and purchase singletons and do
	/// not overwrite the player's global state.
	/// </summary>
	private bool _currUser;

	private bool _syncIsDirty = false;
	/// <summary>
	/// -1 means no sync number is known. Reset and ChangeUID restore -1, and DeserializeFromJson
	/// reads "syncNum" with -1 as the default.
	/// </summary>
	private int _syncNum = -1;
	/// <summary>
	/// Set from GameConfig in Reset. Local deserialization keeps the larger of the stored and
	/// current values, so it never moves backwards: stored 12 with current 15 stays 15.
	/// </summary>
	private int _configVersion;
	private int _installTime = 0;
	private string _devId = string.Empty;
	/// <summary>
	/// Device IDs collected through AddTrackChangeId. Local deserialization adds to this set
	/// without clearing it first, so only Reset empties it.
	/// </summary>
	private HashSet<string> _changeDevIds = new HashSet<string>();
	private string _fbId = string.Empty;
	private PlatformType _loginPlatform = PlatformType.None;
	private EnergyStatus energyStatus;
	/// <summary>
	/// Prop counts keyed by the "Type-Sub" strings from GetSystemId. Values are raw and can drop
	/// below zero through IncPropVariation; GetProp with correct=true clamps them to zero.
	/// </summary>
	private Dictionary<string, int> _props = new Dictionary<string, int>();
	private int _cash = 0;
	/// <summary>
	/// Tutorial step indices marked passed; this set is written to and read from the
	/// "passedTutorIndex" list.
	/// </summary>
	private HashSet<int> _passedTutorIndexSet = new HashSet<int>();
	private HashSet<int> _completedTutorialIds = new HashSet<int>();
	private double _todayOnlineTime = 0;
	private double _lastLoginTime = 0;
	private bool _musicEnabled = true;
	private bool _soundEnabled = true;
	private int _tutorIndex = 1;
	/// <summary>
	/// Event name to played flag. IsEventPlayed treats a missing name as not played.
	/// </summary>
	private Dictionary<string, bool> _events = new Dictionary<string, bool>();

	/// <summary>
	/// Friends keyed by uid. Any change here must be followed by SortFriends, or
	/// _friendModelsSorted and the list-change event fall out of step.
	/// </summary>
	private Dictionary<string, FriendModel> _friendModels = new Dictionary<string, FriendModel>();
	private Dictionary<string, FriendModel> _friendModelsFB = new Dictionary<string, FriendModel>();
	/// <summary>
	/// Snapshot array rebuilt only by SortFriends, ordered by descending MaxLevel. sortedFriend and
	/// GetFriendsByType read it directly.
	/// </summary>
	private FriendModel[] _friendModelsSorted = new FriendModel[0];
	private double _lastDailyRewardTime = 0;
	private double _lastAutoShowFacebookConnnectBoxTime = 0;
	private double _lastAutoShowSendFriendEnergyBoxTime = 0;
	private int _currentVisitCount = 0;
	private int _visitOtherCount = 0;
	/// <summary>
	/// -1 means no visit baseline has been taken yet. The NewVisitCount getter fills it lazily, and
	/// ChangeUID puts -1 back.
	/// </summary>
	private int _lastVisitCount = -1;

	private Dictionary<string, TaskInfo> _tasks = new Dictionary<string, TaskInfo>();

	private TaskLastAndNewState _taskLastAndNewState;

	private Dictionary<string, SkinStatus> _skins = new Dictionary<string, SkinStatus>();
	private Dictionary<string, SkinGroupStatus> _skinGroups = new Dictionary<string, SkinGroupStatus>();
	private Dictionary<string, string> _objNames = new Dictionary<string, string>();
	private string _fbName = string.Empty;
	/// <summary>
	/// Server entries that UpdateServerDirtyPayload removed from an override JSON. They are sent
	/// back unchanged only in ServerFull serialization and are cleared by Reset.
	/// </summary>
	private MTJSONObject _dirtyPayload = MTJSONObject.CreateDict();
	private bool _newTaskAvailable = false;
	/// <summary>
	/// The string "-1" is a marker meaning the next UpdateFriendModels call replaces the whole
	/// friend list instead of merging into it.
	/// </summary>
	private string _getFriendListLastAccectTime = "-1";
	/// <summary>
	/// UTC second for the next forced friend-list reset; -1 means none has been scheduled.
	/// </summary>
	private int _nextTimeResetGetFriendListTime = -1;
	/// <summary>
	/// Levels whose friend scores were already updated. Only Reset clears this set, and it is never
	/// serialized.
	/// </summary>
	private HashSet<int> _updateScorelevels = new HashSet<int>();

	/// <summary>
	/// Friend message lists per action type. UpdateFriendsByType replaces a whole list at once;
	/// RemoveMessageInfo removes single entries.
	/// </summary>
	private Dictionary<FriendActionType, List<MessageInfo>> _friendsActionInfo = new Dictionary<FriendActionType, List<MessageInfo>>();

	/// <summary>
	/// Throttle window in seconds, 7200 here. It is compared with Unity's Time.time, which counts
	/// from app start.
	/// </summary>
	public int clickActionLimitTime = 2 * 60 * 60;
	/// <summary>
	/// Last click time per id, in Time.time seconds. It is not serialized, so the throttle resets
	/// on restart, and Reset also clears it.
	/// </summary>
	private Dictionary<string, float> _lastClickActionTime = new Dictionary<string, float>();

	public HopDailyBonusModel dailybonus;
	private int _avatarId = 0;
	private int _wishingTreeTapsCount = 0;
	private HashSet<string> _noticeSkinIds = new HashSet<string>();
	/// <summary>
	/// Wishing-tree count at the last point the player viewed it. -1 turns off
	/// HasNewVisitorWishingTree; Reset sets 0 and ClearWishingTreeData sets -1.
	/// </summary>
	private int _lastWishingTreeTapsCount = -1;
	private PlayerRateStatus rateStatus;

    public LoadingTipsSkinStatus loadingTipsStatus;
    public int Ad_viewCount = 0;

    private VideoAdsModel _videoAdsModel;

    /// <summary>
    /// Returns the internal array itself rather than a copy; SortFriends swaps in a new array
    /// instead of editing this one.
    /// </summary>
    public FriendModel[] sortedFriend
    {
        get { return _friendModelsSorted; }
    }

    public int avataId
    {
        get { return _avatarId; }
        set { _avatarId = value; }
    }

    public PlayerRateStatus RateStatus
    {
        get { return rateStatus; }
    }

    public bool CurrUser
    {
        get { return _currUser; }
    }

    public VideoAdsModel videoAdsModel
    {
        get { return _videoAdsModel; }
    }

    public bool adsPaid { get; set; }

    /// <summary>
    /// Sticky flag: once true it stays true. It turns on only if this is called while the next
    /// level (CurrMaxLevel + 1) is below 50. With CurrMaxLevel 30, 31 &lt; 50 sets it; with
    /// CurrMaxLevel 60 a false flag stays false.
    /// </summary>
    public void userPaid()
    {
        adsPaid = adsPaid || (CurrMaxLevel + 1) < 50;
    }

    public bool adsPaid1 { get; set; }
    /// <summary>
    /// Same sticky rule as userPaid with a threshold of 114. For example, CurrMaxLevel 113 gives
    /// 114, which is not below 114, so the flag is left as it was.
    /// </summary>
    public void userPaid1()
    {
        adsPaid1 = adsPaid1 || (CurrMaxLevel + 1) < 114;
    }

    /// <summary>
    /// Each record's Level is CurrMaxLevel + 1 at purchase time (see AddPurchaseRecord). A purchase
    /// made at CurrMaxLevel 9 stores 10, so UserPaidBeforeLevel(10) is false and
    /// UserPaidBeforeLevel(11) is true. With no records the result is false.
    /// </summary>
    public bool UserPaidBeforeLevel(int level)
    {
        if (_purchaseRecords == null || _purchaseRecords.Count == 0)
        {
            return false;
        }
        foreach (var iter in _purchaseRecords)
        {
            if (iter.Level < level)
            {
                return true;
            }
        }
        return false;
    }

    private List<string> _versionRewardsList;
    /// <summary>
    /// Created lazily so callers never see null; Reset and the current user's deserialization clear
    /// it in place.
    /// </summary>
    public List<string> VersionRewardsList
    {
        get
        {
            if (_versionRewardsList == null)
            {
                _versionRewardsList = new List<string>();
            }
            return _versionRewardsList;
        }
    }

    /// <summary>
    /// Requires both that the client has not claimed the gift and that the server has explicitly
    /// answered NotGot. While the server state is Unknow, the gift cannot be offered.
    /// </summary>
    public bool CouldReward1stConnGift()
    {
        return !got1stConnGiftClient && got1stConnGiftServer == Got1stConnGiftState.NotGot;
    }

	/// <summary>
	/// Private because level, star, energy and other sub-models are only allocated in Reset. Create
	/// and GenerateVisit both call Reset right after construction, and other callers would need to
	/// as well.
	/// </summary>
	private UserModel (bool currUser) {
		_currUser = currUser;
	}

    /// <summary>
    /// The order matters. Reset supplies defaults and allocates sub-objects, the JSON is laid over
    /// them, and the install time is stamped with the current UTC second only if neither the JSON
    /// nor the defaults set it.
    /// </summary>
    public static UserModel Create(bool currUser, MTJSONObject curJson, UserDataDeserializeType type)
    {
        UserModel curUser = new UserModel(currUser);
        curUser.Reset();
        if (curJson != null)
        {
            curUser.DeserializeFromJson(curJson, type);
        }

        if (curUser.InstallTime == 0)
        {
            curUser.InstallTime = (int)TimeUtil.GetUTCTimestamp();
        }
        return curUser;
    }

    /// <summary>
    /// Some sections are replaced outright (props, purchases, tutorials, events, skin groups,
    /// object names). Others are merged: skins missing from the JSON are reset, and tasks are
    /// rebuilt only on a server override. A block of device fields is read only from local JSON,
    /// and the plug-in data models load last. A null JSON changes nothing.
    /// </summary>
    public void DeserializeFromJson(MTJSONObject curJson, UserDataDeserializeType type)
    {
        if (curJson == null)
        {
            return;
        }

        //设置数据版本
        UpdateJson(curJson, type);

        // This runs after the version migration and before any section is read. It removes numeric
        // prop keys and unknown task ids from the server JSON, so those entries land in
        // _dirtyPayload and are not loaded into this model.
        if (type == UserDataDeserializeType.ServerOverride) {
            UpdateServerDirtyPayload(curJson);
        }

        //基础数据

        _syncNum = curJson.GetInt("syncNum", -1);
        // Goes through the CashBase setter, which clamps at zero and, for the current user, pushes
        // the new value to the UI binding.
        CashBase = curJson.GetInt("cash", 0);

        MTJSONObject subJson = curJson.Get("energyStatus");
        // Energy is only updated when the key exists; otherwise the state left by Reset or an
        // earlier load is kept.
        if (subJson != null) {
            energyStatus.DeserializeFromJson(subJson);
        }

        //Props
        _props.Clear();
        subJson = curJson.Get("props");
        // Props were cleared above, so the saved dictionary fully replaces the current counts;
        // each value is read with .i as an int.
        if (subJson != null && subJson.count > 0) {
            foreach (var dict_item in subJson.dict) {
                if (!_props.ContainsKey(dict_item.Key)) {
                    _props.Add(dict_item.Key, dict_item.Value.i);
                } else {
                    _props[dict_item.Key] = dict_item.Value.i;
                }
            }
        }
        //Purchase
        _purchaseRecords.Clear();
        subJson = curJson.Get("purchaseRecords");
        // Records are rebuilt from the list in order; a missing or empty list leaves the player
        // with no purchases.
        if (subJson != null && subJson.count > 0) {
            foreach (MTJSONObject item in subJson.list) {
                PurchaseRecord record = new PurchaseRecord();
                record.DeserializeFromJson(item);
                _purchaseRecords.Add(record);
            }
        }
        if (_currUser && type == UserDataDeserializeType.ServerOverride) {
            EventManager.ExecuteEvent(PurchaseRecord.PurchaseRecordUpdateEvent);
        }


        //Skins
        subJson = curJson.Get("skins");
        // Collects the skin ids present in the JSON. Skins absent from it are Reset instead of
        // removed, so SkinStatus objects already handed out stay attached to this model.
        HashSet<string> temp = new HashSet<string>();
        if (subJson != null && subJson.count > 0) {
            foreach (var dict_item in subJson.dict) {
                string id = dict_item.Key;
                SkinStatus skin = null;
                if (!_skins.TryGetValue(id, out skin)) {
                    skin = new SkinStatus(this, id);
                    _skins.Add(id, skin);
                }
                temp.Add(id);
                skin.DeserializeFromJson(dict_item.Value, type);
            }
        }
        foreach (KeyValuePair<string, SkinStatus> item in _skins) {
            if (!temp.Contains(item.Key)) {
                item.Value.Reset();
            }
        }

        //Star info
        subJson = curJson.Get("starInfo");
        // A missing "starInfo" resets stars rather than keeping old values, and a missing
        // "levelStatus" below goes back to level 1.
        if (subJson != null) {
            _starInfo.DeserializeFromJson(subJson);
        } else {
            _starInfo.Reset();
        }

        //LevelStatus
        subJson = curJson.Get("levelStatus");
        if (subJson != null) {
            _levelStatus.DeserializeFromJson(subJson, type);
        } else {
            _levelStatus.Reset(1);
        }

        // BonusDataManager is a single shared instance, so only the current user's JSON may feed
        // it. It is called even when "bonusData" is absent.
        if (_currUser) {
            //每日登录转轮
            BonusDataManager.Instance.DeserializeFromJson(curJson.Get("bonusData"), type);
        }

        //好友
        WishingTreeTapsCount = curJson.GetInt("taps", 0);
        WishingTreeTrueTaps = curJson.GetInt("trueTaps", 0);

        //Tasks
        if (type == UserDataDeserializeType.ServerOverride) {
            // On a server override the task table is rebuilt from TaskConfig, so tasks the server
            // leaves out return to their initial state. Local loads merge into the existing table
            // instead.
            _tasks.Clear();
            foreach (var iter in TaskConfig.Current.items) {
                TaskInfo item = new TaskInfo(this, iter.Key);
                _tasks.Add(iter.Key, item);
            }
            TaskUpdateShow.ClearData();
        }
        //先任务显示数据，后任务
        subJson = curJson.Get("tasksUpdate");
        if (subJson != null) {
            TaskUpdateShow.DeserializeFromJson(this, subJson);
        }

        Dictionary<string, TaskItem> tmpItems = TaskConfig.Current.items;
        subJson = curJson.Get("tasks");
        // Tasks in the JSON that are not in _tasks are parsed into tmpInfoAdd and are never stored
        // in _tasks; only TaskUpdateShow.MergeData sees them. The AmendmentActiveStatus loop
        // indexes _tasks for every TaskConfig key, which Reset and the override branch above have
        // filled.
        if (subJson != null && subJson.count > 0) {
            List<TaskInfo> tmpInfoAdd = new List<TaskInfo>();
            foreach (var dict_item in subJson.dict) {
                string taskId = dict_item.Key;
                if (_tasks.ContainsKey(taskId)) {
                    _tasks[taskId].DeserializeFromJson(dict_item.Value);
                } else {
                    TaskInfo item = new TaskInfo(this, taskId);
                    item.DeserializeFromJson(dict_item.Value);
                    tmpInfoAdd.Add(item);
                }
            }
            foreach (string taskID in tmpItems.Keys) {
                _tasks[taskID].AmendmentActiveStatus(true);
            }
            if (_currUser) {
                TaskUpdateShow.MergeData(this, tmpInfoAdd);
                AchievementConfig.Current.TryGotAchievementIds();
            }
        }

        // The UI task view is refreshed only when server data replaced the current player's tasks.
        if (_currUser && type == UserDataDeserializeType.ServerOverride) {
            //刷新UI
            ModelBinder.OnPropChanged(ModelPropKey.UserTask.ToString(), string.Empty);
        }
        //Tasks

        //TaskLastAndNewState
        taskLastAndNewState.DeserializeFromJson(curJson.Get("taskLastAndNewState"), type);
        //taskLastAndNewState

        //Tutorial
        _passedTutorIndexSet.Clear();
        subJson = curJson.Get("passedTutorIndex");
        // A list with repeated indices collapses into the set, so [3, 3, 5] is stored as {3, 5}.
        if (subJson != null) {
            List<MTJSONObject> passedTutorIndex = subJson.list;
            for (int i = 0; i < passedTutorIndex.Count; i++) {
                int index = passedTutorIndex[i].i;
                if (!_passedTutorIndexSet.Contains(index)) {
                    _passedTutorIndexSet.Add(index);
                }
            }
        }

        _completedTutorialIds.Clear();
        subJson = curJson.Get("completedTutorialIds");
        if (subJson != null) {
            foreach (MTJSONObject item in subJson.list) {
                _completedTutorialIds.Add(item.i);
            }
        }

        //Tutorial

        //Event

        _events.Clear();
        subJson = curJson.Get("events");
        // Played-event flags are replaced wholesale, each value read as a bool with .b.
        if (subJson != null && subJson.count > 0) {
            foreach (var dict_item in subJson.dict) {
                _events.Add(dict_item.Key, dict_item.Value.b);
            }
        }
        //Event


        //SkinGroup

        _skinGroups.Clear();
        // The dictionary was just cleared, so every listed group gets a new SkinGroupStatus before
        // it loads its data.
        subJson = curJson.Get("skinGroups");
        if (subJson != null && subJson.count > 0) {
            foreach (var dict_item in subJson.dict) {
                string id = dict_item.Key;
                SkinGroupStatus skinGroup = null;
                if (!_skinGroups.TryGetValue(id, out skinGroup)) {
                    skinGroup = new SkinGroupStatus(this, id);
                    _skinGroups.Add(id, skinGroup);
                }
                skinGroup.DeserializeFromJson(dict_item.Value);
            }
        }

        //Skin GroupEnd

        //ObjectName
        _objNames.Clear();
        subJson = curJson.Get("objNames");
        // Player-given object names, such as "P0" used by PlayerName, are replaced wholesale.
        if (subJson != null && subJson.count > 0) {
            foreach (var dict_item in subJson.dict) {
                _objNames.Add(dict_item.Key, dict_item.Value.s);
            }
        }
        //ObjectName

        if (CurrUser) {
            // The purchase-data singleton receives whatever Get returned, including null when the
            // key is missing, and then ScientificRevenueManager is initialised.
            MTJSONObject purcheaseJson = curJson.Get("PurchaseData");
            PurchaseDataManager.Current.DeserializeFromJson(purcheaseJson);

            ScientificRevenueManager.InitDate();
        }

        if (CurrUser) {
            VersionRewardsList.Clear();
            MTJSONObject rewards = curJson.Get("versionRewards");
            // Only a JSON list is accepted here; any other shape leaves the reward list empty
            // after the Clear above.
            if (rewards != null && rewards.isList) {
                var list = rewards.list;
                for (int i = 0; i < list.Count; i++) {
                    VersionRewardsList.Add(list[i].s);
                }
            }
        }

        // Device-only fields exist only in local JSON. Each read passes the current value as the
        // default, so a missing key keeps what Reset set. _fbId and _devId are assigned directly,
        // which skips the events in their property setters.
        if (type == UserDataDeserializeType.Local) {
            _fbId = curJson.GetString("fbId", fbId);
            _devId = curJson.GetString("devId", devId);
            _syncIsDirty = curJson.GetBool("syncIsDirty", _syncIsDirty);
            // Keeps the larger of the stored and current config versions, so a save never moves it
            // backwards.
            _configVersion = Math.Max(curJson.GetInt("configVersion", _configVersion), _configVersion);
            _installTime = curJson.GetInt("installTime", _installTime);
            TodayOnlineTime = Convert.ToDouble(curJson.GetString("todayOnlineTime", TodayOnlineTime.ToString()));
            LastLoginTime = Convert.ToDouble(curJson.GetString("lastLoginTime", LastLoginTime.ToString()));
            MusicEnabled = curJson.GetBool("musicEnabled", MusicEnabled);
            SoundEnabled = curJson.GetBool("soundEnabled", SoundEnabled);
            LoginPlatform = (PlatformType)curJson.GetInt("loginPlatform", (int)LoginPlatform);
            LastDailyRewardTime = Convert.ToDouble(curJson.GetString("lastDailyRewardTime", LastDailyRewardTime.ToString()));
            LastAutoShowFacebookConnnectBoxTime = Convert.ToDouble(curJson.GetString("lastAutoShowFacebookConnnectBoxTime", LastAutoShowFacebookConnnectBoxTime.ToString()));
            LastAutoShowSendFriendEnergyBoxTime = Convert.ToDouble(curJson.GetString("lastAutoShowSendFriendEnergyBoxTime", LastAutoShowSendFriendEnergyBoxTime.ToString()));
            TutorIndex = curJson.GetInt("tutorIndex", TutorIndex);
            NewTaskAvailable = curJson.GetBool("newTaskAvailable", NewTaskAvailable);
            _nextTimeResetGetFriendListTime = curJson.GetInt("nextTimeResetGetFriendListTime", _nextTimeResetGetFriendListTime);
            getFriendListLastAccectTime = curJson.GetString("getFriendListLastAccectTime", getFriendListLastAccectTime);
            currentVisitCount = curJson.GetInt("currentVisitCount", currentVisitCount);
            Ad_viewCount = curJson.GetInt("Ad_viewCount", Ad_viewCount);
            visitOtherCount = curJson.GetInt("visitOtherCount", visitOtherCount);
            lastVisitCount = curJson.GetInt("lastVisitCount", lastVisitCount);
            _videoAdsModel.DeserializeFromJson(curJson.Get("videoAdsModel"));
            _lastWishingTreeTapsCount = curJson.GetInt("lastWishingTreeTapsCount", _lastWishingTreeTapsCount);
            adsPaid = curJson.GetBool("adsPaid", adsPaid);
            adsPaid1 = curJson.GetBool("adsPaid1", adsPaid1);
			// Cleared first so that a missing "fbName" key gives an empty name instead of one
			// carried over from an earlier load.
			_fbName = string.Empty;
            _fbName = curJson.GetString("fbName", _fbName);
            _avatarId = curJson.GetInt("avatarId", _avatarId);
            // The current user always ends up with a nonzero avatar: a stored 0 is replaced by a
            // random id from MTRandom.GetRandomInt(1, 10).
            if (_currUser && _avatarId == 0) {
                _avatarId = MTRandom.GetRandomInt(1, 10);
            }
            // Defaults to false rather than the current value, so a local save without this key
            // clears the client claim.
            got1stConnGiftClient = curJson.GetBool("got1stConnGiftClient", false);

            subJson = curJson.Get("playerRate");
            if (subJson != null)
            {
                rateStatus.DeserializeFromJson(subJson);
            }

            // Stored IDs are added to whatever the set already holds; duplicates are ignored by
            // the HashSet.
            subJson = curJson.Get("changeDevIds");
            if (subJson != null)
            {
                for (int i = 0; i < subJson.count; i++)
                {
                    _changeDevIds.Add(subJson.Get(i).s);
                }
            }

            // Friends are merged by uid, updating existing FriendModel objects in place.
            // SortFriends then rebuilds the sorted array and raises FRIEND_LIST_CHANGE_EVENT even
            // when nothing was read.
            subJson = curJson.Get("friendModels");
            if (subJson != null && subJson.count > 0)
            {
                foreach (var dict_item in subJson.dict)
                {
                    string modelUid = dict_item.Key;
                    MTJSONObject modelValue = dict_item.Value;
                    FriendModel model = null;
                    if (_friendModels.ContainsKey(modelUid))
                    {
                        model = _friendModels[modelUid];
                    }
                    else
                    {
                        model = new FriendModel(this);
                        _friendModels.Add(modelUid, model);
                    }
                    model.DeserializeFromJson(modelValue);
                }
            }
            SortFriends();


            //Log

            subJson = curJson.Get("offlinelevelLog");
            // The saved level log replaces the current one only when present; LevelLog fills
            // itself through its DeserializeToJson method.
            if (subJson != null)
            {
                _offlinelevelLog = new LevelLog();
                _offlinelevelLog.DeserializeToJson(subJson);
            }

            subJson = curJson.Get("dailyBonus");
            if (subJson != null)
            {
                dailybonus.DeserializeFromJson(subJson);
            }

            subJson = curJson.Get("loadingTipsStatus");
            if (subJson != null)
            {
                loadingTipsStatus.DeserializeFromJson(subJson);
            }
            
            // Mail and diamond-shop gift state live in shared managers, so only the current user
            // feeds them. DiamondShopBox gets null when the key is missing.
            if (_currUser)
            {
                MTJSONObject mailData = curJson.Get("mailData");
                if (mailData != null)
                {
                    MailManager.current.DeserializeFromJson(mailData);
                }

				MTJSONObject diamondGiftData = curJson.Get("DiamondShopGiftData");
				DiamondShopBox.DeserializeFromJson (diamondGiftData, type);
			}
        }

        // Plug-in models load after the built-in sections. They already exist because Create and
        // GenerateVisit call Reset, which runs Init through ResetDataModels.
        DeserializeDataModels(curJson, type);

        //数据变化
        if (_currUser) {
            // Runs once everything has loaded, so map resource downloads are worked out from the
            // final state.
            Singleton<GameManager>.Instance.MarkUpdateMapResouceAssetsDownloaderByCurrUser();
        }

    }

	/// <summary>
	/// Writes shared sections for every type. ServerFull then adds maxRoom and the dirty payload,
	/// and every other type adds the device-only fields. Plug-in models are appended last and must
	/// not reuse keys already written.
	/// </summary>
	public MTJSONObject SerializeToJson (UserDataSerializeType type) {
		MTJSONObject userInfoJson = MTJSONObject.CreateDict();

		//基础数据

		userInfoJson.Set("devId", _devId);
		userInfoJson.Set("fbId", _fbId);
		userInfoJson.Set("configVersion", _configVersion);
		// Always the current schema version, so JSON written here skips every migration step when
		// it is loaded again.
		userInfoJson.Set("dataVersion", dataVersion);

		//Skins
		MTJSONObject skinsJson = MTJSONObject.CreateDict();
		foreach (KeyValuePair<string, SkinStatus> item in _skins) {
			skinsJson.Set(item.Key, item.Value.SerializeToJson(type));
		}
		userInfoJson.Set("skins", skinsJson);

		//Star info
		userInfoJson.Set("starInfo", _starInfo.SerializeToJson(type));

		//Level info
		userInfoJson.Set("levelStatus", _levelStatus.SerializeToJson(type));

		//每日登录转轮
		userInfoJson.Set("bonusData", BonusDataManager.Instance.SerializeToJson(type));

		//好友
		userInfoJson.Set("energyStatus", energyStatus.SerializeToJson());

		//共通

		userInfoJson.Set("cash", Cash);

		//Props
		MTJSONObject propsJson = MTJSONObject.CreateDict();
		foreach (KeyValuePair<string, int> item in _props) {
			// Uses the clamped count, so a raw value of -2 is saved as 0.
			propsJson.Set(item.Key.ToString(), GetProp(item.Key, true));
		}
		userInfoJson.Set("props", propsJson);

		//Purchase
		MTJSONObject purchaseJson = MTJSONObject.CreateList();
		foreach (PurchaseRecord item in _purchaseRecords) {
			purchaseJson.Add(item.SerializeToJson());
		}
		userInfoJson.Set("purchaseRecords", purchaseJson);

		// The wishing-tree tap count is kept only in the local save; the server JSON does not
		// carry it.
		if (type == UserDataSerializeType.Local) {
			userInfoJson.Set("taps", WishingTreeTapsCount);
		}

        //GotFbConnGift
        if (type == UserDataSerializeType.Local) {
            userInfoJson.Set("got1stConnGiftClient", got1stConnGiftClient || got1stConnGiftServer == Got1stConnGiftState.Got);
        } else {
            userInfoJson.Set("got1stFbConnGift", got1stConnGiftClient || got1stConnGiftServer == Got1stConnGiftState.Got);
        }

		//Tutorial
		MTJSONObject passedTutorIndex = MTJSONObject.CreateList();
		foreach (int item in _passedTutorIndexSet) {
			passedTutorIndex.Add(item);
		}
		userInfoJson.Set("passedTutorIndex", passedTutorIndex);

		MTJSONObject completedTutorialIds = MTJSONObject.CreateList();
		foreach (int item in _completedTutorialIds) {
			completedTutorialIds.Add(item);
		}
		userInfoJson.Set("completedTutorialIds", completedTutorialIds);
		//Tutorial

		//Event

		MTJSONObject eventsJson = MTJSONObject.CreateDict();
		foreach (KeyValuePair<string, bool> item in _events) {
			eventsJson.Set(item.Key, item.Value);
		}
		userInfoJson.Set("events", eventsJson);


		//Event

		//Tasks

		MTJSONObject tasksJson = MTJSONObject.CreateDict();
		foreach (KeyValuePair<string, TaskInfo> item in _tasks) {
			// Tasks still in Init status are left out. That loses nothing, because Reset and the
			// server-override branch recreate every configured task in its initial state.
			if (item.Value.Status != TaskStatus.Init) {
				tasksJson.Set(item.Key.ToString(), item.Value.SerializeToJson());
			}
		}
		userInfoJson.Set("tasks", tasksJson);

		//Tasks
		//先任务显示数据，后任务
		MTJSONObject tasksUpdateJson = TaskUpdateShow.SerializeToJson();
		userInfoJson.Set("tasksUpdate", tasksUpdateJson);

		//SkinGroup
		MTJSONObject skinGroupsJson = MTJSONObject.CreateDict();
		foreach (KeyValuePair<string, SkinGroupStatus> item in _skinGroups) {
			skinGroupsJson.Set(item.Key, item.Value.SerializeToJson());
		}
		userInfoJson.Set("skinGroups", skinGroupsJson);

		//SkinGroup

		//ObjectName
		MTJSONObject objNamesJson = MTJSONObject.CreateDict();
		foreach (KeyValuePair<string, string> item in _objNames) {
			objNamesJson.Set(item.Key, item.Value);
		}
		userInfoJson.Set("objNames", objNamesJson);
		//ObjectName

		userInfoJson.Set("adsPaid", adsPaid);
        userInfoJson.Set("adsPaid1", adsPaid1);

        //avatarID
        userInfoJson.Set("avatarId", _avatarId);

        if (CurrUser)
        {
            MTJSONObject purcheaseJson = PurchaseDataManager.Current.SerializeToJson();
            userInfoJson.Set("PurchaseData", purcheaseJson);
        }

        if (CurrUser)
        {
            MTJSONObject rewards = MTJSONObject.CreateList();
            for (int i = 0; i < VersionRewardsList.Count; i++)
            {
                rewards.Add(VersionRewardsList[i]);
            }
            userInfoJson.Set("versionRewards", VersionRewardsList);
        }

        // maxRoom is the id of the last area in config order before the first inactive one. With
        // areas A (active), B (active), C (inactive), D (active) it is "B". It is empty if the
        // first area is inactive or AreaConfig.Current is null.
        if (type == UserDataSerializeType.ServerFull) {
			string maxRoomId = string.Empty;
			AreaConfig arConfig = AreaConfig.Current;
			if (arConfig != null) {
				foreach (AreaItem ar in arConfig.items) {
					if (!ar.IsActive(this)) {
						break;
					}
					else {
						maxRoomId = ar.id;
					}
				}
			}
			userInfoJson.Set("maxRoom", maxRoomId);

			// Sends back, unchanged, the entries UpdateServerDirtyPayload removed from the last
			// server override.
			userInfoJson.Set("dirtyPayload", _dirtyPayload);
		}
		else {
			// This branch covers every serialize type except ServerFull. Doubles are written as
			// strings to match the string parsing in DeserializeFromJson.
			userInfoJson.Set("syncNum", _syncNum);
			userInfoJson.Set("syncIsDirty", _syncIsDirty);
			userInfoJson.Set("installTime", _installTime);
			userInfoJson.Set("loginPlatform", (int)_loginPlatform);
			userInfoJson.Set("todayOnlineTime", _todayOnlineTime.ToString());
			userInfoJson.Set("lastLoginTime", _lastLoginTime.ToString());
			userInfoJson.Set("musicEnabled", _musicEnabled);
			userInfoJson.Set("soundEnabled", _soundEnabled);
			userInfoJson.Set("tutorIndex", _tutorIndex);
			userInfoJson.Set("lastDailyRewardTime", _lastDailyRewardTime.ToString());
			userInfoJson.Set("lastAutoShowFacebookConnnectBoxTime", _lastAutoShowFacebookConnnectBoxTime.ToString());
			userInfoJson.Set("lastAutoShowSendFriendEnergyBoxTime", _lastAutoShowSendFriendEnergyBoxTime.ToString());
			userInfoJson.Set("dailyBonus", dailybonus.SerializeToJson());
            userInfoJson.Set("newTaskAvailable", _newTaskAvailable);

			userInfoJson.Set("getFriendListLastAccectTime", _getFriendListLastAccectTime);
			userInfoJson.Set("nextTimeResetGetFriendListTime", _nextTimeResetGetFriendListTime);
			userInfoJson.Set("currentVisitCount", _currentVisitCount);
            userInfoJson.Set("Ad_viewCount", Ad_viewCount);
            userInfoJson.Set("visitOtherCount", _visitOtherCount);
			userInfoJson.Set("lastVisitCount", _lastVisitCount);
			userInfoJson.Set("loadingTipsStatus", loadingTipsStatus.SerializeToJson());

			userInfoJson.Set("fbName", _fbName);
			userInfoJson.Set("lastWishingTreeTapsCount", _lastWishingTreeTapsCount);
			userInfoJson.Set("playerRate", rateStatus.SerializeToJson());

            MTJSONObject changeDevIdsJson = MTJSONObject.CreateList();
            foreach (string item in _changeDevIds) {
                changeDevIdsJson.Add(item);
            }
            userInfoJson.Set("changeDevIds", changeDevIdsJson);

            MTJSONObject friendModelsJson = MTJSONObject.CreateDict();
            foreach (KeyValuePair<string, FriendModel> item in _friendModels)
            {
                friendModelsJson.Set(item.Key, item.Value.SerializeToJson());
            }
            userInfoJson.Set("friendModels", friendModelsJson);
			if(_offlinelevelLog!=null)
			{
				userInfoJson.Set("offlinelevelLog",_offlinelevelLog.SerializeToJson());
			}

			MTJSONObject mailData = MailManager.current.SerializeToJson();
			userInfoJson.Set("mailData", mailData);

			userInfoJson.Set("taskLastAndNewState", taskLastAndNewState.SerializeToJson());

			userInfoJson.Set("videoAdsModel", _videoAdsModel.SerializeToJson());

			MTJSONObject diamondShopGiftData = DiamondShopBox.SerializeToJson (type);
			userInfoJson.Set ("DiamondShopGiftData", diamondShopGiftData);
        }

        SerializeDataModels(userInfoJson, type);
        

        return userInfoJson;
	}

	/// <summary>
	/// Mutates the server JSON in place. Prop keys that parse as integers, such as "20003", are
	/// moved to _dirtyPayload["props"], while names like "Prop-Spoon" stay. Task ids not found in
	/// TaskConfig are moved to _dirtyPayload["tasks"]. Keys are collected before removal because
	/// the dictionary is being enumerated. The current user is then marked sync-dirty.
	/// </summary>
	private void UpdateServerDirtyPayload(MTJSONObject serverJS) {
		_dirtyPayload.dict.Clear();

        HashSet<string> dirtyUserPropSystemIds = new HashSet<string>();
        MTJSONObject propsJS = serverJS.Get("props");
        if (propsJS != null) {
            foreach (var item in propsJS.dict) {
                int tmp;
                if (int.TryParse(item.Key, out tmp)) {
                    dirtyUserPropSystemIds.Add(item.Key);
                }
            }

            if (dirtyUserPropSystemIds.Count > 0) {
                _dirtyPayload.Add("props", MTJSONObject.CreateDict());
                foreach (string item in dirtyUserPropSystemIds) {
                    _dirtyPayload["props"].Add(item, propsJS[item]);
                    propsJS.Remove(item);
                }
                dirtyUserPropSystemIds.Clear();
            }
        }


		HashSet<string> dirtyUserTaskIds = new HashSet<string>();
		MTJSONObject tasksJS = serverJS.Get("tasks");
		if (tasksJS != null) {
			foreach (var item in tasksJS.dict) {
				if (TaskConfig.Current.GetItem(item.Key) == null) {
					dirtyUserTaskIds.Add(item.Key);
				}
			}

			if (dirtyUserTaskIds.Count > 0) {
				_dirtyPayload.Add("tasks", MTJSONObject.CreateDict());
				foreach (string item in dirtyUserTaskIds) {
					_dirtyPayload["tasks"].Add(item, tasksJS[item]);
					tasksJS.Remove(item);
				}
				dirtyUserTaskIds.Clear();
			}
		}

		if (_currUser) {
			Singleton<GameManager>.Instance.MarkUserDataSyncIsDirty();
		}
	}

	/// <summary>
	/// Returns the model to first-install defaults. Sub-models are allocated on the first call and
	/// reset in place afterwards, so references stay valid. For the current user it also resets the
	/// shared managers. It raises USER_MODEL_RESET_EVENT for every model, current or not.
	/// </summary>
	public void Reset() {
		_syncNum = -1;
		_dirtyPayload.dict.Clear();

		_syncIsDirty = false;
		_configVersion = Singleton<GameConfig>.Instance.confVersion;

		_passedTutorIndexSet.Clear();
		_completedTutorialIds.Clear();
		_friendsActionInfo.Clear();
		_lastClickActionTime.Clear();
		_updateScorelevels.Clear();
        // Only the current user takes the tracker's device id; other models get an empty id.
        _devId = _currUser ? Tracker.Instance.TrackId.id : string.Empty;
		_changeDevIds.Clear();
		_fbId = string.Empty;
		_loginPlatform = PlatformType.None;
		if (_levelStatus == null)
		{
			_levelStatus = new LevelStatus(this, 1);
		}
		else
		{
			_levelStatus.Reset(1);
		}

		if (energyStatus == null)
		{
			energyStatus = new EnergyStatus(this);
		}
		else 
		{
			energyStatus.Reset();
		}

        if (dailybonus == null) {
            dailybonus = new HopDailyBonusModel();
        } else {
            dailybonus.Reset();
        }

        if (loadingTipsStatus == null)
        {
            loadingTipsStatus = new LoadingTipsSkinStatus();
        }
        else
        {
            loadingTipsStatus.Reset();
        }

        if (rateStatus == null) {
            rateStatus = new PlayerRateStatus();
        } else {
            rateStatus.Reset();
        }

        if (_videoAdsModel == null)
        {
            _videoAdsModel = new VideoAdsModel(this);
        }
        // Called even right after construction, so a new VideoAdsModel also goes through its
        // Reset.
        _videoAdsModel.Reset();

        if (_taskLastAndNewState == null)
		{
			// Created here if needed, but only reset further down for the current user.
			_taskLastAndNewState = new TaskLastAndNewState(this);
		}
		
        _friendModels.Clear();
        _friendModelsSorted = new FriendModel[0];

        _currentVisitCount = 0;
        Ad_viewCount = 0;
        _visitOtherCount = 0;
		_lastVisitCount = -1;

		_tasks.Clear();
		// Rebuilds one TaskInfo per configured task, then runs AmendmentActiveStatus on each,
		// matching what a server override does.
		foreach (var iter in TaskConfig.Current.items) {
			TaskInfo item = new TaskInfo(this, iter.Key);
			_tasks.Add(iter.Key, item);
		}
		foreach (var item in _tasks) {
			item.Value.AmendmentActiveStatus(true);
		}

		_skins.Clear();
		_skinGroups.Clear();
		_objNames.Clear();
		_events.Clear();
        _fbName = string.Empty;
        _avatarId = 0;
        VersionRewardsList.Clear();

        if (_starInfo == null) {
			_starInfo = new StarInfo(this);
		} else {
			_starInfo.Reset();
		}
		// The star base is set after the StarInfo reset, so the configured starting stars win over
		// whatever Reset left.
		_starInfo.Base = CommonConfig.initStar;

		CashBase = CommonConfig.initCash;
		TodayOnlineTime = 0;
		LastLoginTime = 0;
		MusicEnabled = true;
		SoundEnabled = true;
		TutorIndex = 1;
		LastDailyRewardTime = 0;
		LastAutoShowFacebookConnnectBoxTime = 0;
		LastAutoShowSendFriendEnergyBoxTime = 0;
        NewTaskAvailable = false;
		getFriendListLastAccectTime = "-1";
		WishingTreeTapsCount = 0;
		// Set to 0 rather than -1, so after a Reset any positive tap count counts as a new
		// wishing-tree visitor until a baseline is taken.
		_lastWishingTreeTapsCount = 0;
        got1stConnGiftServer = Got1stConnGiftState.Unknow;
        adsPaid = false;
        adsPaid1 = false;

        //Props
        _props.Clear();
		// Starting prop counts come from PropConfig and go through SetPropBase, which notifies the
		// prop bindings for the current user without tracking or sync marking.
		SetPropBase(SysteItemType.StartProp, StartPropType.Stripe, PropConfig.Current.GetPropInitNum(StartPropType.Stripe));
		SetPropBase(SysteItemType.StartProp, StartPropType.Square, PropConfig.Current.GetPropInitNum(StartPropType.Square));
		SetPropBase(SysteItemType.StartProp, StartPropType.ColorBomb, PropConfig.Current.GetPropInitNum(StartPropType.ColorBomb));
		SetPropBase(SysteItemType.Prop, PropsType.Spoon, PropConfig.Current.GetPropInitNum(PropsType.Spoon));

		//Purchase
		_purchaseRecords.Clear();
		OfflinelevelLog=null;
		// Calls Init, so this is where the IDataModel instances are first created for any model
		// built through Create or GenerateVisit.
		ResetDataModels();

		if (_currUser) {
			// The shared singletons below are touched only for the current user, so resetting a
			// visit model leaves them alone.
			Singleton<GameManager>.Instance.currLevel = -1;
			BonusDataManager.Instance.Reset(this);
			TaskUpdateShow.ClearData();
            MailManager.current.Clear();
			taskLastAndNewState.Reset();
            PurchaseDataManager.Current.Reset();
            ModelBinder.OnPropChanged(ModelPropKey.UserTask.ToString(), string.Empty);
            DiamondShopBox.Reset();
		}
		EventManager.ExecuteEvent(USER_MODEL_RESET_EVENT, this);
	}

	/// <summary>
	/// Runs each migration step from the stored version up to dataVersion, then records the result.
	/// A stored 3 runs steps 3, 4 and 5 and ends at 6. A JSON with no "dataVersion" runs every step
	/// from 0, and a stored value at or above dataVersion runs none.
	/// </summary>
	public static void UpdateJson(MTJSONObject curJson, UserDataDeserializeType type) {
		if (curJson == null) {
			return;
		}
		int preDataVersion = curJson.GetInt("dataVersion", 0);
		for (; preDataVersion < dataVersion; preDataVersion++) {
            UpdateJson(ref curJson, preDataVersion);
		}
		curJson.Add("dataVersion", preDataVersion);
	}

	/// <summary>
	/// Each branch turns the JSON of version n into version n + 1 in place. The dataVersion
	/// parameter hides the static field of the same name inside this method.
	/// </summary>
	public static void UpdateJson(ref MTJSONObject curJson, int dataVersion) {
		if (dataVersion == 0) {
			int level = 0;
			MTJSONObject subJS = curJson.Get("levelStatus");
			if (subJS != null) {
				level = subJS.GetInt("level", level);
			}

			subJS = curJson.Get("starInfo");
			if (subJS != null) {
				int @base = subJS.GetInt("base", 0);
				int variation = subJS.GetInt("variation", 0);
				// starSpent = level - base - variation; for example level 40, base 30 and
				// variation 5 give 5.
				subJS.Add("starSpent", level - @base - variation);
			}

			subJS = curJson.Get("props");
			if (subJS != null) {
				HashSet<string> propsKeys = new HashSet<string>();
				foreach (var item in subJS.dict) {
					propsKeys.Add(item.Key);
				}
				// Numeric ids are split with id / 10000 as the type and id % 10000 as the subtype,
				// then renamed through GetSystemId. For example "20003" becomes type 2 and subtype
				// 3. Keys are copied into a set first because renaming changes the dictionary, and
				// int.Parse expects every key to be numeric.
				foreach (string item in propsKeys) {
					int tmpSystemId = int.Parse(item);
					SysteItemType tmpType = (SysteItemType)(tmpSystemId / 10000);
					int tmpSubtype = tmpSystemId % 10000;
					subJS.ChangeKeyName(item, GetSystemId(tmpType, tmpSubtype));
				}
			}

			subJS = curJson.Get("propsVariation");
			if (subJS != null) {
				HashSet<string> propsKeys = new HashSet<string>();
				foreach (var item in subJS.dict) {
					propsKeys.Add(item.Key);
				}
				foreach (string item in propsKeys) {
					int tmpSystemId = int.Parse(item);
					SysteItemType tmpType = (SysteItemType)(tmpSystemId / 10000);
					int tmpSubtype = tmpSystemId % 10000;
					subJS.ChangeKeyName(item, GetSystemId(tmpType, tmpSubtype));
				}
			}

			subJS = curJson.Get("offlinelevelLog");
			if (subJS != null) {
				// Only the usedProps dictionary inside the log holds prop ids, so that is the one
				// renamed.
				subJS = subJS["usedProps"];
				HashSet<string> propsKeys = new HashSet<string>();
				foreach (var item in subJS.dict) {
					propsKeys.Add(item.Key);
				}
				foreach (string item in propsKeys) {
					int tmpSystemId = int.Parse(item);
					SysteItemType tmpType = (SysteItemType)(tmpSystemId / 10000);
					int tmpSubtype = tmpSystemId % 10000;
					subJS.ChangeKeyName(item, GetSystemId(tmpType, tmpSubtype));
				}
			}

			subJS = curJson.Get("skins");
			if (subJS != null) {
				foreach (var item in subJS.dict) {
					// Any skin entry with a non-empty ownSkins list gets unlockedSkins set to the
					// list [0, 1, 2].
					if (item.Value["ownSkins"] != null && item.Value["ownSkins"].count > 0) {
						MTJSONObject unLockSkins = MTJSONObject.CreateList();
						for (int i = 0; i < 3; i++) {
							unLockSkins.Add(i);
						}
						item.Value.Add("unlockedSkins", unLockSkins);
					}
				}
			}
		}
        else if (dataVersion == 1) {
			// Step 1 folds the variation fields into their bases. For example, star base 30 with
			// variation 5 becomes 35. The play count gains the top-level playCountVariation, cash
			// gains cashVariation, and each prop gains its propsVariation. The variation keys
			// themselves are left in place.
			MTJSONObject subJS = curJson.Get("starInfo");
			if (subJS != null) {
				int @base = subJS.GetInt("base", 0);
				int variation = subJS.GetInt("variation", 0);
				subJS.Set("base", @base + variation);
			}

			subJS = curJson.Get("levelStatus");
			if (subJS != null) {
				int playCount = subJS.GetInt("playCount", 0);
				int playCountVariation = curJson.GetInt("playCountVariation", 0);
				subJS.Set("playCount", playCount + playCountVariation);
			}

			subJS = curJson.Get("cashVariation");
			if (subJS != null) {
				int cash = curJson.GetInt("cash", 0);
				curJson.Set("cash", cash + subJS.i);
			}

			subJS = curJson.Get("propsVariation");
			if (subJS != null) {
				var propsJson = curJson.Get("props");
				foreach (var item in subJS.dict) {
					// Step 0 already renamed propsVariation keys the same way as props, so the
					// keys match here; the loop expects "props" to exist.
					propsJson.Set(item.Key, propsJson.GetInt(item.Key, 0) + item.Value.i);
				}
			}

			subJS = curJson.Get("props");
			if (subJS != null) {
				// Removes any prop key that still parses as an integer, collecting them first
				// because the dictionary is being enumerated.
				HashSet<string> deleteKeys = new HashSet<string>();
				foreach (var item in subJS.dict) {
					int tmp;
					if (int.TryParse(item.Key, out tmp)) {
						deleteKeys.Add(item.Key);
					}
				}

				foreach (var item in deleteKeys) {
					subJS.Remove(item);
				}
			}
		}
        else if (dataVersion == 2)
        {
            // Step 2 subtracts the value from TimeUtil.GetLocalTimeZoneSeconds from both energy
            // timestamps. A missing timestamp defaults to that same value, so it becomes 0.
            long localTimeStampUTC = TimeUtil.GetLocalTimeZoneSeconds();
            MTJSONObject subJS = curJson.Get("energyStatus");
            if (subJS != null)
            {                
                long lifeLeftCheckTimeStamp = subJS.GetLong("lastEnergyTime", localTimeStampUTC);
                long unLimitLastTime = subJS.GetLong("lastUnLimitEnergyTime", localTimeStampUTC);
                subJS.Set("lastEnergyTime", lifeLeftCheckTimeStamp - localTimeStampUTC);
                subJS.Set("lastUnLimitEnergyTime", unLimitLastTime - localTimeStampUTC);
            }

            subJS = curJson.Get("adsPaid");
            // A JSON that has no adsPaid key at this step gets adsPaid = true.
            if (subJS == null)
            {
                curJson.Set("adsPaid", true);
            }
        }
        else if (dataVersion == 3)
        {
            // Step 3 is handled entirely by TaskUpdateShow's own migration on the same JSON.
            TaskUpdateShow.UpdateJson(ref curJson, dataVersion);
        }
        else if (dataVersion == 4)
        {
            // Step 4 moves the language code out of the user JSON into the global LangConfig. This
            // happens during migration for any user JSON, not only the current user's.
            MTJSONObject subJS = curJson.Get("curLangCode");
            if (subJS != null)
            {
                LangConfig.Current.CurLangCode = subJS.s;
            }
            curJson.Remove("curLangCode");
        }
        else if (dataVersion == 5)
        {
            MTJSONObject subJS = curJson.Get("characterInfos");
            if (subJS != null)
            {
                // Step 5 tags characterInfos with CharacterInfoUserModel.UPDATE_JSON_TAG so that
                // model can tell the data came from an older version.
                subJS.Add(CharacterInfoUserModel.UPDATE_JSON_TAG, true);
            }
        }
    }

	public int DataVersion {
		get {
			return dataVersion;
		}
	}

	public int ConfigVersion {
		get {
			return _configVersion;
		}
	}

	public int SyncNum {
		get {
			return _syncNum;
		}
        set {
            _syncNum = value;
        }
	}

	public bool SyncIsDirty {
		get {
			return _syncIsDirty;
		}
		set {
			_syncIsDirty = value;
		}
	}

	public int InstallTime {
		get {
			return _installTime;
		}
		set {
			if (_installTime != value) {
				_installTime = value;
			}
		}
	}

	//等級相關
	private LevelStatus _levelStatus;
	public LevelStatus LevelStatus {
		get { return _levelStatus; }
	}
	/// <summary>
	/// Highest level cleared. Level 12 not yet passed gives 11, and once passed gives 12; level 1
	/// not passed gives 0.
	/// </summary>
	public int CurrMaxLevel {
		get {
			return _levelStatus.IsPass ? _levelStatus.Level : _levelStatus.Level - 1;
		}
	}
	//等級相關

	//Tutorial

	public void SetTutorPassed(int index) {
		_passedTutorIndexSet.Add(index);
	}

	/// <summary>
	/// Passed tutorial steps come from SetTutorPassed or the saved list; an index never added reads
	/// as not passed.
	/// </summary>
	public bool IsTutorPassed(int index) {
		if (_passedTutorIndexSet.Contains(index)) {
			return true;
		}
		return false;
	}

	public void AddCompletedTutorialId(int id) {
		_completedTutorialIds.Add(id);
	}

	public bool IsCompletedTutorialId(int id) {
		return _completedTutorialIds.Contains(id);
	}
	//Tutorial

	//Tasks

	public bool IsActive(string activeTask) {
		return activeTask == string.Empty || GetTaskInfo(activeTask).Status == TaskStatus.Finish;
	}

	/// <summary>
	/// Statuses are put into a set, so repeats do not matter. With no statuses it returns every
	/// configured task id. Ids follow TaskConfig.items order and never include tasks outside the
	/// config.
	/// </summary>
	public List<string> GetTasks(params TaskStatus[] statuses) {
		HashSet<TaskStatus> tmpStatuses = new HashSet<TaskStatus>();
		for (int i = 0, count = statuses.Length; i < count; i++) {
			tmpStatuses.Add(statuses[i]);
		}
		List<string> ids = new List<string>();
		
		if (tmpStatuses.Count > 0) {
			foreach (var iter in TaskConfig.Current.items) {
				TaskInfo task = GetTaskInfo(iter.Key);
                if (tmpStatuses.Contains(task.Status)) {
					ids.Add(task.Id);
				}
			}
		} else {
			foreach (var iter in TaskConfig.Current.items) {
				ids.Add(iter.Key);
			}
		}
		return ids;
	}

	public TaskLastAndNewState taskLastAndNewState {
		get {
			return _taskLastAndNewState;
		}
	}
	//Tasks

	//Skin

	public TaskInfo GetTaskInfo(string id) {
		if (_tasks.ContainsKey(id)) {
			return _tasks[id];
		} else {
			return new TaskInfo(this, id);
		}
	}

	/// <summary>
	/// Creates and stores a status on first request. Simply asking for a skin therefore adds it to
	/// _skins and to every later save.
	/// </summary>
	public SkinStatus GetSkinStatus(string id) {
		SkinStatus skin = null;
		if (!_skins.TryGetValue(id, out skin)) {
			skin = new SkinStatus(this, id);
			_skins.Add(id, skin);
		}
		return skin;
	}

	/// <summary>
	/// Returns null for an empty id or one SkinConfig has no group for; otherwise the status is
	/// created on demand and stored.
	/// </summary>
	public SkinGroupStatus GetSkinGroupStatus(string id) {
		if (string.IsNullOrEmpty(id)) {
			return null;
		}
		if (SkinConfig.Current.GetGroupItems(id) == null) {
			return null;
		}
		SkinGroupStatus skinGroup = null;
		if (!_skinGroups.TryGetValue(id, out skinGroup)) {
			skinGroup = new SkinGroupStatus(this, id);
			_skinGroups.Add(id, skinGroup);
		}
		return skinGroup;
	}

	/// <summary>
	/// An index counts as unlocked if either the skin's own list or its group's list holds it; a
	/// skin with no group checks only its own list.
	/// </summary>
	public bool IsLockSkin(string id, int index) {
		SkinStatus skin = GetSkinStatus(id);
		SkinGroupStatus skinGroup = GetSkinGroupStatus(SkinConfig.Current.GetGroupIdBySkinId(id));
		if (skin.UnlockSkins.Contains(index)) {
			return false;
		}
		if (skinGroup != null && skinGroup.UnlockSkins.Contains(index)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns configured items in SkinConfig order, keeping those unlocked on the skin itself or
	/// through its group.
	/// </summary>
	public List<SkinItem> GetUnlockSkins(string id) {
		List<SkinItem> unlockSkins = new List<SkinItem>();

		SkinStatus skin = GetSkinStatus(id);
		SkinGroupStatus skinGroup = GetSkinGroupStatus(SkinConfig.Current.GetGroupIdBySkinId(id));
		List<SkinItem> skinItems = SkinConfig.Current.GetItems(id);
		foreach (SkinItem item in skinItems) {
			if (skin.UnlockSkins.Contains(item.index)) {
				unlockSkins.Add(item);
			}
			else if (skinGroup != null && skinGroup.UnlockSkins.Contains(item.index)) {
				unlockSkins.Add(item);
			}
		}

		return unlockSkins;
	}
	//Skin

	public void GetSkin(string key, TrackGotSource trackSource, bool newSkin) {
		string id;
		int index;
		SkinItem.GetItemKeyByKey(key, out id, out index);
		GetSkinStatus(id).GotSkin(index, trackSource, newSkin);
    }
    
    //Props
    public Dictionary<string, int> PropsValue(bool correct)
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        foreach (KeyValuePair<string, int> item in _props)
        {
            if (!dic.ContainsKey(item.Key))
            {
                dic.Add(item.Key, GetProp(item.Key, correct));
            }
        }
        return dic;
    }

    /// <summary>
    /// A missing id gives 0. With correct=true a raw -3 is reported as 0; with false it stays -3.
    /// </summary>
    public int GetProp(string systemId, bool correct) {
		int ret = 0;
		if (_props.ContainsKey(systemId)) {
			ret += _props[systemId];
		}
		if (correct) {
			ret = Math.Max(0, ret);
		}
		return ret;
	}

	/// <summary>
	/// The raw stored count with no clamping; a missing id gives 0.
	/// </summary>
	public int GetPropBase(string systemId) {
		int ret = 0;
		_props.TryGetValue(systemId, out ret);
		return ret;
	}

	/// <summary>
	/// Overwrites the count and notifies the start-prop or prop binding for the current user.
	/// Unlike IncPropVariation it neither tracks nor marks sync dirty.
	/// </summary>
	private void SetPropBase(SysteItemType mainType, object subType, int num) {
		string systemId = GetSystemId(mainType, subType);
		if (!_props.ContainsKey(systemId)) {
			_props.Add(systemId, num);
		} else {
			_props[systemId] = num;
		}

		if (_currUser) {
			if (mainType == SysteItemType.StartProp) {
				ModelBinder.OnPropChanged(ModelPropKey.UserStartProps.ToString(), null);
			} else if (mainType == SysteItemType.Prop) {
				ModelBinder.OnPropChanged(ModelPropKey.UserProps.ToString(), null);
			}
		}
	}

	/// <summary>
	/// Same overwrite as the typed overload, except the type for the notification is recovered by
	/// parsing the id with GetTypeBySystemId.
	/// </summary>
	private void SetPropBase(string systemId, int num) {
		if (!_props.ContainsKey(systemId)) {
			_props.Add(systemId, num);
		} else {
			_props[systemId] = num;
		}

		if (_currUser) {
			SysteItemType tmpMainType;
			object tmpSubType = null;
			GetTypeBySystemId(systemId, out tmpMainType, out tmpSubType);
			if (tmpMainType == SysteItemType.StartProp) {
				ModelBinder.OnPropChanged(ModelPropKey.UserStartProps.ToString(), null);
			} else if (tmpMainType == SysteItemType.Prop) {
				ModelBinder.OnPropChanged(ModelPropKey.UserProps.ToString(), null);
			}
		}
	}

	/// <summary>
	/// Adds a signed amount, so counts can drop below zero. For the current user it marks sync
	/// dirty, tracks gains and uses with the clamped count, and notifies bindings. A num of 0 skips
	/// tracking but still notifies.
	/// </summary>
	private void IncPropVariation(SysteItemType mainType, object subType, int num, TrackGotSource trackSource) {
		string systemId = GetSystemId(mainType, subType);
		if (!_props.ContainsKey(systemId)) {
			_props.Add(systemId, num);
		} else {
			_props[systemId] += num;
		}

		if (_currUser) {
			Singleton<GameManager>.Instance.MarkUserDataSyncIsDirty();
			if (num > 0) {
                Tracker.Instance.TrackGotProp(systemId, num, trackSource, GetProp(systemId, true));
                ScientificRevenueManager.NotifyIncrease(systemId, num, trackSource);
            } else if (num < 0) {
                Tracker.Instance.TrackUseProp(systemId, GetProp(systemId, true));
                ScientificRevenueManager.NotifyReduce(systemId, -num, trackSource);
            }

            if (mainType == SysteItemType.StartProp) {
				ModelBinder.OnPropChanged(ModelPropKey.UserStartProps.ToString(), null);
			} else if (mainType == SysteItemType.Prop) {
				ModelBinder.OnPropChanged(ModelPropKey.UserProps.ToString(), null);
			}
		}
	}

	public int GetProp(PropsType type, bool correct) {
		return GetProp(GetSystemId(SysteItemType.Prop, type), correct);
	}

	/// <summary>
	/// Only positive amounts are applied; zero or negative values are logged and ignored.
	/// </summary>
	public void AddProp(PropsType type, int num, TrackGotSource trackSource) {
		if (num > 0) {
			IncPropVariation(SysteItemType.Prop, type, num, trackSource);
		} else {
			MTDebug.LogError("Shouldn't be negtive");
		}
	}

	/// <summary>
	/// Takes a positive amount and applies it as a negative change; zero or negative values are
	/// logged and ignored.
	/// </summary>
	public void ReduceProp(PropsType type, int num, TrackGotSource trackSource) {
		if (num > 0) {
			IncPropVariation(SysteItemType.Prop, type, -num, trackSource);
		} else {
			MTDebug.LogError("Shouldn't be positive");
		}
	}

	//StartProp

	public int GetStartProp(StartPropType type, bool correct) {
		return GetProp(GetSystemId(SysteItemType.StartProp, type), correct);
	}

	public void AddStartProp(StartPropType type, int num, TrackGotSource trackSource) {
		if (num > 0) {
			IncPropVariation(SysteItemType.StartProp, type, num, trackSource);
		} else {
			MTDebug.LogError("Shouldn't be negtive");
		}
	}

	/// <summary>
	/// Unlike ReduceProp, amounts of zero or less are ignored without logging.
	/// </summary>
	public void ReduceStartProp(StartPropType type, int num, TrackGotSource trackSource = TrackGotSource.PassLevel) {
		if (num > 0) {
			IncPropVariation(SysteItemType.StartProp, type, -num, trackSource);
		}
	}

	//Purchase

	//Star Info
	private StarInfo _starInfo;
	public StarInfo StarInfo {
		get { return _starInfo; }
	}
	//Star Info

	//Cash
	public int Cash {
		get {
			return CashBase;
		}
	}

	/// <summary>
	/// CashBase clamps at zero, so the balance never goes negative. Tracking reports the requested
	/// amount alongside the resulting balance.
	/// </summary>
	public void AddCash(int num, TrackGotSource trackSource ) {
		CashBase += num;

		if (_currUser) {
			Singleton<GameManager>.Instance.MarkUserDataSyncIsDirty();
            Tracker.Instance.TrackGotCash(num, trackSource, Cash);
            ScientificRevenueManager.NotifyIncrease("Coins", num, trackSource);
        }
    }
	/// <summary>
	/// The full requested amount is added to DiamondShopBox.CostCoin even when the balance clamps:
	/// with cash 5, spending 8 leaves 0 and adds 8. The coin sound plays for any model.
	/// </summary>
	public void ReduceCash(int num, UseCashSourceType source, string v3 = "-1") {
		CashBase -= num;

		if (_currUser) {
            DiamondShopBox.CostCoin += num;
			Singleton<GameManager>.Instance.MarkUserDataSyncIsDirty();
            Tracker.Instance.TrackUseCash(num, source.ToString(), v3, Cash);
            ScientificRevenueManager.NotifyReduce("Coins", num, source);
        }
        SoundManager.Instance.SpendCoins();
    }

	/// <summary>
	/// Every write clamps to zero or above and, for the current user, pushes the clamped value to
	/// the cash binding.
	/// </summary>
	public int CashBase {
		get { return _cash; }
		private set {
			_cash = value;
			_cash = Math.Max(_cash, 0);

			if (_currUser) {
				ModelBinder.OnPropChanged(ModelPropKey.UserCash.ToString(), _cash);
			}
		}
	}
	//Cash

	//Purchase

	private List<PurchaseRecord> _purchaseRecords = new List<PurchaseRecord>();
	/// <summary>
	/// Stores the next level, CurrMaxLevel + 1, with the purchase, which UserPaidBeforeLevel later
	/// compares against.
	/// </summary>
	public void AddPurchaseRecord(IAPItem item) {
		_purchaseRecords.Add(new PurchaseRecord(item, CurrMaxLevel + 1));
		EventManager.ExecuteEvent(PurchaseRecord.PurchaseRecordUpdateEvent);
	}

	public bool HasPurchased() {
		return _purchaseRecords.Count > 0;
	}

	/// <summary>
	/// The window includes both ends. The highest price wins, and on a tie the earlier record is
	/// kept because the comparison is strict. It returns null when no purchase falls in the window.
	/// </summary>
	public string GetExpensivestPurchaseRecord(int startTime, int endTime) {
		string expensivestKey = null;
		int price = int.MinValue;
		foreach (PurchaseRecord item in _purchaseRecords) {
			if (item.Time >= startTime && item.Time <= endTime) {
				if (price < item.Price) {
					price = item.Price;
					expensivestKey = item.IapKey;
				}
			}
		}
		return expensivestKey;
	}

	/// <summary>
	/// Sums Price over the purchases inside the inclusive time window; it returns 0 when none fall
	/// inside.
	/// </summary>
	public int GetPurchaseRMCount(int startTime, int endTime) {
		int rmCount = 0;
		foreach (PurchaseRecord item in _purchaseRecords) {
			if (item.Time >= startTime && item.Time <= endTime) {
				rmCount += item.Price;
			}
		}
		return rmCount;
	}

	/// <summary>
	/// Latest purchase time for the key, cast to int, or -1 if the key was never bought.
	/// </summary>
	public int GetPurchaseKeyLastTime(string iapKey) {
		int maxTime = -1;
		foreach (PurchaseRecord item in _purchaseRecords) {
			if (item.IapKey == iapKey && item.Time > maxTime) {
				maxTime = (int)item.Time;
			}
		}
		return maxTime;
	}
	//Purchase

	public double TodayOnlineTime {
		get { return _todayOnlineTime; }
		private set {
			_todayOnlineTime = value;
		}
	}

	public double LastLoginTime {
		get { return _lastLoginTime; }
		private set {
			_lastLoginTime = value;
		}
	}

	/// <summary>
	/// Assigning the same value does nothing; a real change notifies the music binding only for the
	/// current user.
	/// </summary>
	public bool MusicEnabled {
		get {
			return _musicEnabled;
		}
		set {
			if (_musicEnabled == value) {
				return;
			}
			_musicEnabled = value;

			if (_currUser) {
				ModelBinder.OnPropChanged(ModelPropKey.UserMusic.ToString(), _musicEnabled);
			}
		}
	}

	public bool SoundEnabled { 
		get {
			return _soundEnabled;
		}
		set {
			if (_soundEnabled == value) {
				return;
			}
			_soundEnabled = value;

			if (_currUser) {
				ModelBinder.OnPropChanged(ModelPropKey.UserSound.ToString(), _soundEnabled);
			}
		}
	}

	public int TutorIndex {
		get {
			return _tutorIndex;
		}
		set {
			_tutorIndex = value;
		}
	}
    /// <summary>
    /// Level log recorded when the app closes during a level. OnUserLogin and Reset clear it, and
    /// it is saved only in the local save.
    /// </summary>
    LevelLog _offlinelevelLog;
    public LevelLog OfflinelevelLog
    {
        get { return _offlinelevelLog; }
        set { _offlinelevelLog = value; }
    }

	public PlatformType LoginPlatform {
		get {
			return _loginPlatform;
		}
		set {
			_loginPlatform = value;
		}
	}

    /// <summary>
    /// For the current user, a new id resets the server gift state to Unknow, clears the Facebook
    /// name, marks sync dirty, asks GameManager to show the sync choice and raises UIDChangeEvent.
    /// Deserialization writes the field directly, so loading a save skips all of this.
    /// </summary>
    public string fbId {
		get {
			return _fbId;
		}
		set {
			_fbId = value;

			if (_currUser) {
                got1stConnGiftServer = Got1stConnGiftState.Unknow;
				_fbName = string.Empty;
				Singleton<GameManager>.Instance.MarkUserDataSyncIsDirty();
				Singleton<GameManager>.Instance.ActiveShowSyncChoose();
				EventManager.ExecuteEvent(UIDChangeEvent);
			}
		}
	}
	/// <summary>
	/// Event names this model raises through EventManager; listeners subscribe by these strings.
	/// </summary>
	public static string UIDChangeEvent = "UserModelUIDChangeEvent";
	public static string DEVIDChangeEvent = "UserModelDEVIDChangeEvent";
	public static string FRIEND_LIST_CHANGE_EVENT = "FRIEND_LIST_CHANGE_EVENT";
	public static string USER_MODEL_RESET_EVENT = "USER_MODEL_RESET_EVENT";
	public static string WISHING_TREE_TAPS_COUNT_CHANGE_EVENT = "WISHING_TREE_TAPS_COUNT_CHANGE_EVENT";
	public static string WISHING_TREE_TRUE_TAPS_CHANGE_EVENT = "WISHING_TREE_TRUE_TAPS_CHANGE_EVENT";
	public static string FACEBOOK_TAG_CHANGED = "FACEBOOK_TAG_CHANGED";
	public static string OBJECT_NAME_CHANGED = "OBJECT_NAME_CHANGED";
    public static string USER_MODEL_LANGUAGE_CODE_CHANGED = "USER_MODEL_LANGUAGE_CODE_CHANGED";

    /// <summary>
    /// For the current user, a change raises both UIDChangeEvent and DEVIDChangeEvent, the second
    /// carrying the new id.
    /// </summary>
    public string devId {
		get {
			return _devId;
		}
		set {
			_devId = value;

			if (_currUser) {
				EventManager.ExecuteEvent(UIDChangeEvent);
				EventManager.ExecuteEvent<string>(DEVIDChangeEvent, _devId);
			}
		}
	}

	/// <summary>
	/// Returns false when the id was already recorded, because HashSet.Add rejects duplicates.
	/// </summary>
	public bool AddTrackChangeId(string id) {
		return _changeDevIds.Add(id);
	}

	public EnergyStatus EnergyStatus { 
		get {
			return energyStatus;
		}
	}

	public double LastDailyRewardTime { 
		get { 
			return _lastDailyRewardTime;
		}
		set {
			_lastDailyRewardTime = value;
		}
	}

	public double LastAutoShowFacebookConnnectBoxTime { 
		get { 
			return _lastAutoShowFacebookConnnectBoxTime;
		}
		set {
			_lastAutoShowFacebookConnnectBoxTime = value;
		}
	}

	public double LastAutoShowSendFriendEnergyBoxTime { 
		get { 
			return _lastAutoShowSendFriendEnergyBoxTime;
		}
		set {
			_lastAutoShowSendFriendEnergyBoxTime = value;
		}
	}

    public bool NewTaskAvailable {
        get {
            return _newTaskAvailable;
        }
        set {
            _newTaskAvailable = value;
        }
    }

    int _wishingTreeTrueTaps = 0;
    /// <summary>
    /// Unlike WishingTreeTapsCount, every assignment raises the event, even with an unchanged
    /// value, and passes whether this is the current user.
    /// </summary>
    public int WishingTreeTrueTaps
    {
        get
        {
            return _wishingTreeTrueTaps;
        }
        set
        {
            _wishingTreeTrueTaps = value;
            EventManager.ExecuteEvent<bool>(WISHING_TREE_TRUE_TAPS_CHANGE_EVENT, CurrUser);
        }
    }

    public int WishingTreeTapsCount{
		get {
			return _wishingTreeTapsCount;
		}
		set {
			if (value != _wishingTreeTapsCount) {
				_wishingTreeTapsCount = value;
				EventManager.ExecuteEvent<UserModel>(WISHING_TREE_TAPS_COUNT_CHANGE_EVENT, this);
			}
		}
	}

	//Friends
	public string getFriendListLastAccectTime {
		get {
			return _getFriendListLastAccectTime;
		} 
		set { 
			_getFriendListLastAccectTime = value;
		}
	}

	/// <summary>
	/// When no deadline is set, it schedules now + 48 hours. When the deadline has passed, it
	/// schedules a new one and sets the last-accept marker to "-1", so the next UpdateFriendModels
	/// replaces the list. A deadline more than one gap ahead is pulled back to now + gap.
	/// </summary>
	public void RefreshNextTimeResetGetFriendListTime() {
		int curTimeStamp = (int)TimeUtil.GetUTCTimestamp();
		if (_nextTimeResetGetFriendListTime == -1) {
			_nextTimeResetGetFriendListTime = curTimeStamp + FORCE_RESET_FRIEND_LIST_GAP_TIME;
		} else if (curTimeStamp > _nextTimeResetGetFriendListTime) {
			_nextTimeResetGetFriendListTime = curTimeStamp + FORCE_RESET_FRIEND_LIST_GAP_TIME;
			_getFriendListLastAccectTime = "-1";
		} else if (_nextTimeResetGetFriendListTime - curTimeStamp > FORCE_RESET_FRIEND_LIST_GAP_TIME) {
			_nextTimeResetGetFriendListTime = curTimeStamp + FORCE_RESET_FRIEND_LIST_GAP_TIME;
		}
	}

	public bool IsFriend(string uid) {
		return _friendModels.ContainsKey(uid);
	}
    /// <summary>
    /// Linear scan over all friends; it needs a matching FbId whose IsFbFriend flag is set.
    /// </summary>
    public bool IsFBFriendFbId(string fbId)
    {
        if (string.IsNullOrEmpty(fbId))
        {
            return false;
        }
        foreach (FriendModel item in _friendModels.Values)
        {
            if (item.FbId == fbId && item.IsFbFriend)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Dictionary.Add throws if the uid is already a friend; the sorted view is rebuilt after the
    /// add.
    /// </summary>
    public void AddFriendModel(string id)
    {
        _friendModels.Add(id, new FriendModel(this, id));
        SortFriends();
    }

    /// <summary>
    /// The loop compares keys one by one, which gives the same result as a single key lookup
    /// followed by an IsFbFriend check.
    /// </summary>
    public bool IsFBFriendUid(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            return false;
        }
        foreach (string item in _friendModels.Keys)
        {
            if (item == uid && _friendModels[item].IsFbFriend)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Drops the old account's server-side data: server mails, friends, visit baseline, task state,
	/// wishing-tree baseline and sync number. It then asks the server for fresh mail and data and
	/// lets each plug-in model react. Local progress fields are left as they are.
	/// </summary>
	public void ChangeUID() {
		MailManager.current.ClearServerMails();
        MailManager.current.RequestMailList(true);

        ClearFriendModels();
		lastVisitCount = -1;
		taskLastAndNewState.Reset();
		ClearWishingTreeData();
        _syncNum = -1;
		GameServerHelper.Instance.GetFrequentlyUpdateData();
		GameServerHelper.Instance.GetWishingTreeTapsCount();
        ChangeDataModelsUID();
    }

	/// <summary>
	/// Resets both refresh markers so the next fetch replaces the list, then empties it and
	/// rebuilds the sorted view.
	/// </summary>
	public void ClearFriendModels() {
		_nextTimeResetGetFriendListTime = -1;
		_getFriendListLastAccectTime = "-1";
		_friendModels.Clear();
		SortFriends();
    }

	public  FriendModel GetFriendModelBaseOnFbId(string fbId)
	{
		if(string.IsNullOrEmpty(fbId))
		{
			return null;
		}
		foreach(FriendModel model in _friendModels.Values)
		{
			if(model.FbId==fbId)
			{
				return model;
			}
		}
		return null;
	}
#region Friend visitor
	public int currentVisitCount { 
		get {
			return _currentVisitCount; 
		} 
		set {
			_currentVisitCount = value;
		}
	}
	public int visitOtherCount {
		get { 
			return _visitOtherCount;
		} 
		set { 
			_visitOtherCount = value;
		}
	}

	public int lastVisitCount {
		get { 
			return _lastVisitCount;
		} 
		set { 
			_lastVisitCount = value;
		} 
	}
	public void ResetlastVisitCount() {
		_lastVisitCount = _currentVisitCount;
	}
	/// <summary>
	/// The getter has a side effect: the first read takes the current count as the baseline and
	/// returns 0. With current 7 and last -1 it returns 0; once current reaches 10 it returns 3.
	/// </summary>
	public int NewVisitCount {
		get {
			if (_lastVisitCount == -1) {
				_lastVisitCount = _currentVisitCount;
			}
			return _currentVisitCount - _lastVisitCount;
		}
	}

	/// <summary>
	/// True only once a baseline exists and the tap count has grown past it; a -1 baseline always
	/// gives false.
	/// </summary>
	public bool HasNewVisitorWishingTree () {
		return _lastWishingTreeTapsCount != -1 && _lastWishingTreeTapsCount < _wishingTreeTapsCount;
	}

	public int LastWishingTreeTapsCount {
		get {
			return _lastWishingTreeTapsCount;
		}
	}

	/// <summary>
	/// Takes the current tap count as the new baseline, so HasNewVisitorWishingTree turns false
	/// until the count rises again.
	/// </summary>
	public void ResetWishingTreeLastVisibleCount() {
		_lastWishingTreeTapsCount = _wishingTreeTapsCount;
	}

	public void ClearWishingTreeData() {
		_lastWishingTreeTapsCount = -1;
	}
#endregion

	/// <summary>
	/// Does nothing until the Facebook id list has loaded. An Unknow answer leaves a friend's flag
	/// as it was. The tag event is raised for any model.
	/// </summary>
	public void UpdateFriendsFbTag () {
		if (FacebookHelper.Instance.fbIdList == null) {
			return;
		}

		foreach (FriendModel item in _friendModels.Values) {
			var isfbfriend = FacebookHelper.Instance.IsFaceBookFriend(item.FbId);
			if (isfbfriend != FacebookHelper.CheckFaceBookType.Unknow) {
				item.IsFbFriend = isfbfriend == FacebookHelper.CheckFaceBookType.Yes;
			}
		}
		EventManager.ExecuteEvent(FACEBOOK_TAG_CHANGED);
	}

	/// <summary>
	/// With the "-1" marker the list is replaced, and an empty or null reply just empties it.
	/// Otherwise replies are merged by uid and friends are never removed. Missing fields default to
	/// empty or 0, then tags and sorting are refreshed.
	/// </summary>
	public void UpdateFriendModels(List<MTJSONObject> friendsListJson) {
		if (_getFriendListLastAccectTime == "-1") {
			_friendModels.Clear();
			if (friendsListJson == null || friendsListJson.Count == 0) {
				SortFriends();
				return;
			}
		}
		if (friendsListJson == null || friendsListJson.Count == 0) {
			return;
		}

		for (int i = 0; i < friendsListJson.Count; i++) {
			MTJSONObject item = friendsListJson[i];
			string uid = item.GetString("uid", string.Empty);
			string fbId = item.GetString("fbId", string.Empty);
			string name = item.GetString("name", string.Empty);
			string fbName = item.GetString("fbName", string.Empty);
			int level = item.GetInt("level", 0);
            int avatarId = item.GetInt("avatarId", 0);
            string maxRoomId = item.GetString("maxRoom", string.Empty);
			FriendModel model = null;
			if (!_friendModels.TryGetValue(uid, out model)) {
				model = new FriendModel(this);
				_friendModels.Add(uid, model);
			}
			model.Id = uid;
			model.MaxLevel = level;
			model.Name = name;
			model.FbName = fbName;
			model.FbId = fbId;
            model.AvatarId = avatarId;
            model.MaxRoom = maxRoomId;
		}
		UpdateFriendsFbTag();
		SortFriends();
	}

	/// <summary>
	/// A null list leaves every flag untouched. Otherwise every flag is cleared and set again only
	/// for listed uids that are friends; empty or unknown uids are skipped.
	/// </summary>
	public void UpdateGiftSended(List<MTJSONObject> friendsListJsonGiftSended) {
		if (friendsListJsonGiftSended == null) {
			return;
		}
        foreach (var item in _friendModels.Values) {
            item.GiftSended = false;
        }
        for (int i = 0; i < friendsListJsonGiftSended.Count; i++) {
			MTJSONObject objUID = friendsListJsonGiftSended[i];
			string uid = objUID.s;
			if (string.IsNullOrEmpty(uid)) {
				continue;
			}
			FriendModel model = null;
			if (_friendModels.TryGetValue(uid, out model)) {
				if (!model.GiftSended) {
					model.GiftSended = true;
				}
			}
		}
		if (_currUser) {
			EventManager.ExecuteEvent<UserModel>(UpdateGiftSendEvent, this);
		}
	}
	public static string UpdateGiftSendEvent = "UserModelUpdateGiftSendEvent";

	/// <summary>
	/// Same rebuild as UpdateGiftSended, applied to the GiftAsked flags and raising
	/// UpdateGiftAskedEvent for the current user.
	/// </summary>
	public void UpdateGiftAsked(List<MTJSONObject> friendsListJsonGiftAsked) {
		if (friendsListJsonGiftAsked == null) {
			return;
		}
		foreach (var item in _friendModels.Values) {
			item.GiftAsked = false;
		}
		for (int i = 0; i < friendsListJsonGiftAsked.Count; i++) {
			MTJSONObject objUID = friendsListJsonGiftAsked[i];
			string uid = objUID.s;
			if (string.IsNullOrEmpty(uid)) {
				continue;
			}
			FriendModel model = null;
			if (_friendModels.TryGetValue(uid, out model)) {
				if (!model.GiftAsked) {
					model.GiftAsked = true;
				}
			}
		}
		if (_currUser) {
			EventManager.ExecuteEvent<UserModel>(UpdateGiftAskedEvent, this);
		}
	}
	public static string UpdateGiftAskedEvent = "UserModelUpdateGiftAskedEvent";

	/// <summary>
	/// Returns null when not logged in to Facebook, but an empty dictionary when no friend matches.
	/// Both bounds are inclusive, and friends are grouped under their MaxLevel.
	/// </summary>
	public Dictionary<int, List<FriendModel>> GetFriendsMaxLevelInRange(int minLevel, int maxLevel) {
		if (!FacebookHelper.Instance.IsLoggedIn) {
			return null;
		}
		Dictionary<int, List<FriendModel>> ret = new Dictionary<int, List<FriendModel>>();
		foreach (FriendModel item in _friendModels.Values) {
			if (item.MaxLevel > maxLevel || item.MaxLevel < minLevel) {
				continue;
			}
			if (!ret.ContainsKey(item.MaxLevel)) {
				ret.Add(item.MaxLevel, new List<FriendModel>());
			}
			ret[item.MaxLevel].Add(item);
		}
		return ret;
	}

	/// <summary>
	/// Same grouping as the ranged query, keeping friends whose MaxLevel is at or above the given
	/// level.
	/// </summary>
	public Dictionary<int, List<FriendModel>> GetFriendsMaxLevelAboveLevel(int level) {
		if (!FacebookHelper.Instance.IsLoggedIn) {
			return null;
		}
		Dictionary<int, List<FriendModel>> ret = new Dictionary<int, List<FriendModel>>();
		foreach (FriendModel item in _friendModels.Values) {
			if (item.MaxLevel < level) {
				continue;
			}
			if (!ret.ContainsKey(item.MaxLevel)) {
				ret.Add(item.MaxLevel, new List<FriendModel>());
			}
			ret[item.MaxLevel].Add(item);
		}
		return ret;

	}

	public int GetFriendCount() {
		return _friendModels.Count;
	}

	public int GetFBFriendCount()
	{
		int friendscount = 0;
		foreach(FriendModel model in _friendModels.Values)
		{
			if(model.IsFbFriend)
			{
				friendscount++;
			}
		}
		return friendscount;
	}

	public FriendModel GetFriendModel(string uid) {
		FriendModel ret = null;
		if (_friendModels.ContainsKey(uid)) {
			ret = _friendModels[uid];
		}
		return ret;
	}

	/// <summary>
	/// Orders friends by MaxLevel from high to low. List.Sort is not stable, so friends on the same
	/// level can come out in any order. The list-change event is raised every time.
	/// </summary>
	public void SortFriends() {
		List<FriendModel> tmpModels = new List<FriendModel>(_friendModels.Count);
		foreach (var item in _friendModels.Values) {
			tmpModels.Add(item);
		}
        tmpModels.Sort((x, y) => -x.MaxLevel.CompareTo(y.MaxLevel));
        _friendModelsSorted = tmpModels.ToArray();

		EventManager.ExecuteEvent<UserModel>(FRIEND_LIST_CHANGE_EVENT, this);
	}
	public MTJSONObject GetFriendModelsJson() {
		MTJSONObject friendsJson = MTJSONObject.CreateList();
		foreach (var item in _friendModels) {
			friendsJson.Add(item.Key);
		}
		
		return friendsJson;
	}

	public bool HasUpdateScoresByLevel(int level) {
		return _updateScorelevels.Contains(level);
	}

	public void AddUpdateScoresLevel(int level) {
		if (!_updateScorelevels.Contains(level)) {
			_updateScorelevels.Add(level);
		}
	}

	/// <summary>
	/// The new list object is stored as given, so later edits through RemoveMessageInfo change the
	/// caller's list too.
	/// </summary>
	public void UpdateFriendsByType(FriendActionType actionType, List<MessageInfo> infos) {
		if (_friendsActionInfo.ContainsKey(actionType)) {
			_friendsActionInfo.Remove(actionType);
		}

		_friendsActionInfo.Add(actionType, infos);
		ModelBinder.OnPropChanged(ModelPropKey.FriendsAction.ToString(), null);
	}

	/// <summary>
	/// Removes only the first entry that compares == to info and notifies the binding only when
	/// something was removed.
	/// </summary>
	public void RemoveMessageInfo(MessageInfo info) {
		if (_friendsActionInfo.ContainsKey(info.actionType)) {
			List<MessageInfo> infos = _friendsActionInfo[info.actionType];
			for (int i = 0; i < infos.Count; i++) {
				if (infos[i] == info) {
					infos.RemoveAt(i);
					ModelBinder.OnPropChanged(ModelPropKey.FriendsAction.ToString(), null);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Accept is not handled and ends at the final return null. Send skips friends already sent a
	/// gift, Ask skips friends already asked, and other types only filter by friend type. An empty
	/// sorted array gives null rather than an empty list.
	/// </summary>
	public List<FriendModel> GetFriendsByType(FriendActionType actionType, FriendType friendType = FriendType.All) {
        if (actionType == FriendActionType.Accept)
        {
        }
        else if (actionType == FriendActionType.Send)
        {
            if (_friendModelsSorted.Length == 0)
            {
                return null;
            }
            List<FriendModel> sortedList = new List<FriendModel>(_friendModelsSorted.Length);
            foreach (FriendModel iter in _friendModelsSorted)
            {
                if (iter.GiftSended) { }
                else if (iter.isFriendType(friendType))
                {
                    sortedList.Add(iter);
                }
            }
            return sortedList;
        }
        else if (actionType == FriendActionType.Ask)
        {
            if (_friendModelsSorted.Length == 0)
            {
                return null;
            }
            List<FriendModel> sortedList = new List<FriendModel>(_friendModelsSorted.Length);
            foreach (FriendModel iter in _friendModelsSorted)
            {
                if (iter.GiftAsked) { }
                else if (iter.isFriendType(friendType))
                {
                    sortedList.Add(iter);
                }
            }
            return sortedList;
        }
        else
        {
            if (_friendModelsSorted.Length == 0)
            {
                return null;
            }
            List<FriendModel> sortedList = new List<FriendModel>(_friendModelsSorted.Length);
            foreach (FriendModel iter in _friendModelsSorted)
            {
                if (iter.isFriendType(friendType))
                {
                    sortedList.Add(iter);
                }
            }
            return sortedList;
        }

		return null;
	}

	/// <summary>
	/// Searches only the Accept list for the first message whose sender id matches; it returns null
	/// if none or if no Accept list exists.
	/// </summary>
	public MessageInfo GetFriendMessage(string id) {
		if (_friendsActionInfo.ContainsKey(FriendActionType.Accept)) {
			List<MessageInfo> infos = _friendsActionInfo[FriendActionType.Accept];
			for (int i = 0; i < infos.Count; i++) {
				MessageInfo info = infos[i];
				if (info.id == id ) {
					return info;
				}
			}
		}
		return null;
	}

	private bool ClickActionAble(string id) {//动作超时后能再次点击
		if (_lastClickActionTime.ContainsKey(id) && Time.time - _lastClickActionTime[id] < clickActionLimitTime) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Stamps the current Time.time, so ClickActionAble stays false for the next
	/// clickActionLimitTime seconds.
	/// </summary>
	private void UpdateClickAction(string id) {
		if (_lastClickActionTime.ContainsKey(id)) {
			_lastClickActionTime[id] = Time.time;
		} else {
			_lastClickActionTime.Add(id, Time.time);
		}
	}

	/// <summary>
	/// Returns false only when the gift is energy and energy is full. Otherwise it returns true at
	/// once, even when not logged in, where nothing happens. The award, server call and message
	/// removal run later in the Facebook callback, only if the request succeeded.
	/// </summary>
	public bool AcceptGift(MessageInfo info, string source) {
		SysteItemType mainType;
		object subType = null;
		GetTypeBySystemId(info.type, out mainType, out subType);
		if (mainType == SysteItemType.Energy && EnergyStatus.IsFull) {
			PromptInfo.Current.ShowPrompt(LangConfig.Current.GetLangByKey("accept.failed.condition." + info.type), 1.5f);
			return false;
		}
		string key = FriendActionType.Accept.ToString() + info.type;
		if (FacebookHelper.Instance.IsLoggedIn) {
			List<string> tmpFrinds = new List<string>();
			tmpFrinds.Add(info.id);
			FacebookHelper.Instance.RequestFriends(tmpFrinds, key, delegate (bool res) {
				if (res) {
					Tracker.Instance.FacebookAcceptGift(FacebookHelper.Instance.CurrFacebookId, source, info.id, info.type);
					GameServerHelper.Instance.CurrUserAcceptGift(info);
					GetAward(new SystemAwardItem(mainType, subType, 1), TrackGotSource.FacebookAccept);
					RemoveMessageInfo(info);
				} else {
					PromptInfo.Current.ShowPrompt(LangConfig.Current.GetLangByKey("accept.failed.resend"), 1.5f);
				}
			});
		}
		return true;
	}

	/// <summary>
	/// GiftSended takes the server result and WaitingServer is cleared either way, so a failed send
	/// lets the friend be picked again.
	/// </summary>
	public void SendGift(FriendModel friendModel, SysteItemType sysType, object subType, SocialTrackSource source) {
		List<FriendModel> friends = new List<FriendModel>();
		friends.Add(friendModel);
		Tracker.Instance.SendGift(sysType, subType, source, SocialAction.Send);
		GameServerHelper.Instance.CurrUserSendGift(this, friends, delegate (bool succ) {
			if (succ) {
				Tracker.Instance.SendGift(sysType, subType, source, SocialAction.SendSucc);
			}
            foreach (var item in friends)
            {
                item.GiftSended = succ;
                item.WaitingServer = false;
            }
        });
	}

	/// <summary>
	/// The server and Facebook requests start together. Listed friends are marked asked once the
	/// server answers, whether it succeeded or not, and the caller gets the result. The Facebook
	/// callback ignores its result.
	/// </summary>
	public void AskGift(List<string> friends, SysteItemType sysType, object subType, SocialTrackSource source, Action<bool> resultCallBack) {
		string key = FriendActionType.Ask.ToString() + GetSystemId(sysType, subType);
		Tracker.Instance.AskGift(sysType, subType, source, SocialAction.Send);
		GameServerHelper.Instance.CurrUserAskGift(this, friends, delegate (bool result) {
			if (result) {
				Tracker.Instance.AskGift(sysType, subType, source, SocialAction.SendSucc);
			}
			foreach (string item in friends) {
				FriendModel model = null;
				if (_friendModels.TryGetValue(item, out model)) {
					model.GiftAsked = true;
				}
			}
			if (resultCallBack != null) {
				resultCallBack(result);
			}
		});

		if (FacebookHelper.Instance.IsLoggedIn) {
            FacebookHelper.Instance.RequestFriends(friends, key, delegate (bool res) {
			});
		}
	}

    public void SendGiftNoPopupFBPage(List<FriendModel> friends, SysteItemType sysType, object subType, SocialTrackSource source, Action resultCallBack)
    {
    }

    /// <summary>
    /// The server callback has no result flag, so reaching it is treated as success: known friends
    /// are marked sent and the caller is notified. The Facebook request is sent as well when logged
    /// in.
    /// </summary>
    public void SendGift(List<string> friends, SysteItemType sysType, object subType, SocialTrackSource source, Action resultCallBack) {
		string key = FriendActionType.Send.ToString() + GetSystemId(sysType, subType);
		Tracker.Instance.SendGift(sysType, subType, source, SocialAction.Send);
		GameServerHelper.Instance.CurrUserSendGift(this, friends, delegate() {
			Tracker.Instance.SendGift(sysType, subType, source, SocialAction.SendSucc);
			foreach (string item in friends) {
				FriendModel model = null;
				if (_friendModels.TryGetValue(item, out model)) {
					model.GiftSended = true;
				}
			}
			if (resultCallBack != null) {
				resultCallBack();
			}
		});

		if (FacebookHelper.Instance.IsLoggedIn) {
			FacebookHelper.Instance.RequestFriends(friends, key, delegate (bool res) {
			});
		}
	}
#region 登录退出  连续登陆 隔天登录生命值恢复处理 临时上个处理 在线时间统计
	/// <summary>
	/// If the local start of today is later than the last login converted to local time, a new day
	/// has begun and the online time restarts at 0. The login time is stored as UTC seconds, then
	/// energy is recovered.
	/// </summary>
	public void OnUserLogin(bool launch) {
        OfflinelevelLog = null;
		//当前时间
		DateTime nowTime = DateTime.Now;
		DateTime dayStart = TimeUtil.GetDayStart(nowTime);
        if (dayStart.CompareTo(TimeUtil.FromUTCTimestamp(LastLoginTime).ToLocalTime()) > 0)
        {//跨天
            TodayOnlineTime = 0;
        }
        LastLoginTime = TimeUtil.GetUTCTimestamp();
        energyStatus.RecoverLife(true);

		if (_currUser) {
            Tracker.Instance.TrackLogin(launch ? 1 : 0);
            Singleton<NotificationManager>.Instance.OnUserLogin();
		}
	}
	
	/// <summary>
	/// With throughDay the session is treated as ending at the next local midnight: the time up to
	/// then is added, then today's counter restarts and the login time moves to midnight. For
	/// example, login at 23:00 adds one hour. If no time has passed, the method returns early and
	/// nothing is tracked.
	/// </summary>
	public void OnUserLogout (bool throughDay) {
		//如果在地图或者游戏界面 记录突然关闭时自动退出该关卡

        LevelController levelController = LevelController.Current;
        if (levelController != null)
        {
            levelController.UpdateLevelLogInfo(LevelLogResult.QuitApp);
            OfflinelevelLog = levelController.levelLog;	
	    }
	
        DateTime tmpNow = DateTime.Now;
		if (throughDay) {
			tmpNow = TimeUtil.GetDayStart(tmpNow.AddDays(1));
		}
		double nowTimeStampUTC = tmpNow.ToUniversalTime().Subtract(TimeUtil.UTC_BASE).TotalSeconds;
		
		double add = nowTimeStampUTC - LastLoginTime;
		if (add <= 0) {
			return;
		}
		TodayOnlineTime = TodayOnlineTime + add;
		if (_currUser) {
			Tracker.Instance.TrackBackground(add, TodayOnlineTime);
		}
		if (throughDay) {
			TodayOnlineTime = 0;
			LastLoginTime = nowTimeStampUTC;
		}
	}
#endregion
	//手机唯一辨识码
	public static string GetUniqueID() {
		string key = "PlayUID"; //唯一识别码标志
		System.Random random = new System.Random();
		DateTime now = DateTime.UtcNow;
		DateTime d1970 = new DateTime(1970, 1, 1, 08, 00, 00, DateTimeKind.Utc);
		double utc = (now - d1970).TotalSeconds;
		string uniqueId = Application.systemLanguage + "-"
				+ Application.platform + "-"
				+ string.Format("{0:X}", Convert.ToInt32(utc)) + "-"
				+ string.Format("{0:X}", Convert.ToInt64(Time.time * 1000000)) + "-"
				+ string.Format("{0:X}", random.Next(1000000000));
		if (PlayerPrefs.HasKey(key)) {
			uniqueId = PlayerPrefs.GetString(key);
		} else {
			PlayerPrefs.SetString(key, uniqueId);
			PlayerPrefs.Save();
		}

		return uniqueId;
	}

	/// <summary>
	/// Builds "Type-Sub". An int subtype is turned into its enum name, so (Prop,
	/// (int)PropsType.Spoon) becomes "Prop-Spoon". Types other than Prop, StartProp and Skin always
	/// use "None", as in "Energy-None". Prop, StartProp and Skin call ToString on subType.
	/// </summary>
	public static string GetSystemId(SysteItemType type, object subType = null) {
		string tmpSubTypeStr;
		if (type == SysteItemType.Prop) {
			if (subType is int) {
				tmpSubTypeStr = ((PropsType)subType).ToString();
			} else {
				tmpSubTypeStr = subType.ToString();
			}
		} else if (type == SysteItemType.StartProp) {
			if (subType is int) {
				tmpSubTypeStr = ((StartPropType)subType).ToString();
			} else {
				tmpSubTypeStr = subType.ToString();
			}
		} else if (type == SysteItemType.Skin) {
			tmpSubTypeStr = subType.ToString();
		} else {
			tmpSubTypeStr = "None";
		}
		return string.Format("{0}-{1}", type.ToString(), tmpSubTypeStr);
	}

	/// <summary>
	/// Splits on '-' and uses only the first two parts: the main type name and the subtype text
	/// passed to GetSystemItemSubtype.
	/// </summary>
	public static void GetTypeBySystemId(string systemId, out SysteItemType type, out object subType) {
		string[] tmp = systemId.Split('-');
		type = (SysteItemType)Enum.Parse(typeof(SysteItemType), tmp[0]);
		subType = GetSystemItemSubtype(type, tmp[1]);
	}

	/// <summary>
	/// Reverses the subtype step of GetSystemId. Enum.Parse handles the prop types, skins keep the
	/// raw string, and every other type gets a boxed 0.
	/// </summary>
	public static object GetSystemItemSubtype(SysteItemType type, string value) {
		if (type == SysteItemType.StartProp) {
			return (StartPropType)Enum.Parse(typeof(StartPropType), value);
		} else if (type == SysteItemType.Prop) {
			return (PropsType)Enum.Parse(typeof(PropsType), value);
		} else if (type == SysteItemType.Skin) {
			return value;
		} else {
			return 0;
		}
	}


	//所有获得物品的地方 取得奖励项目都用这里接口

	public void GetUnlimitedEnergy(SystemAwardItem item, TrackGotSource source) {
		int num = item.num;
		Tracker.Instance.TrackGotUnlimitedEnergy(num, source);
		this.EnergyStatus.AddUnLimitTime(num, source);
		this.EnergyStatus.UpdateUnlimitedEnergyTime(source);
	}

	/// <summary>
	/// Each item is granted with its own trackSource rather than one shared source.
	/// </summary>
	public void GetAward(IList<SystemAwardItem> items) {
		foreach (SystemAwardItem item in items) {
			GetAward(item, item.trackSource);
		}
	}

    /// <summary>
    /// Grants one of each start prop through AddStartProp, so tracking and sync marking apply for
    /// the current user.
    /// </summary>
    public void  GetAwardPreLevelGroup(TrackGotSource trackSource)
    {
        AddStartProp(StartPropType.ColorBomb, 1, trackSource); 
        AddStartProp(StartPropType.Square, 1, trackSource);
        AddStartProp(StartPropType.Stripe, 1, trackSource); 
    }

	/// <summary>
	/// Sends an award to the matching add method; a null item or an unlisted type does nothing.
	/// Prop and StartProp unbox subType as int before casting, and Skin expects subType to be the
	/// skin key string.
	/// </summary>
	public void GetAward(SystemAwardItem item, TrackGotSource trackSource) {
        if (item == null)
        {
            return;
        }
		switch (item.type) {
			case SysteItemType.Prop: {
					AddProp((PropsType)(int)item.subType, item.num, trackSource);
				}
				break;
			case SysteItemType.StartProp: {
					AddStartProp((StartPropType)(int)item.subType, item.num, trackSource);
				}
				break;
			case SysteItemType.Energy: {
					EnergyStatus.AddEnergy(item.num, trackSource, true);
				}
				break;
			case SysteItemType.UnlimitEnergy: {
					GetUnlimitedEnergy(item, trackSource);
				}
				break;
			case SysteItemType.Diamond: {
					AddCash(item.num, trackSource);
				}
				break;
			case SysteItemType.Star: {
					StarInfo.AddStar(item.num, trackSource);
				}
				break;
			case SysteItemType.Skin: {
					GetSkin((string)item.subType, trackSource, true);
				}
				break;
		}
	}

	//Facebook Interface
	public Sprite GetPicture(string id, Tracker.GetFacebookPicLocation location) {
		// An empty id gives null without asking FacebookHelper.
		if (string.IsNullOrEmpty(id)) {
			return null;
		}
		Sprite ret = FacebookHelper.Instance.GetPictureById(id, location);
		return ret;
	}
	
	//ObjectName

	public bool HasObjectName(string key) {
		if (_objNames.ContainsKey(key)) {
			return true;
		}
		return false;
	}

	public string GetObjectName(string key) {
        return GetObjectName(key, this);
	}

    /// <summary>
    /// With a null user or a key the player never set, the default text comes from LangConfig under
    /// "objName.default." plus the key.
    /// </summary>
    public static string GetObjectName(string key, UserModel user)
    {
        if (user != null && user._objNames.ContainsKey(key)) {
            return user._objNames[key];
        } else {
            return LangConfig.Current.GetDefaultLangByKey("objName.default." + key);
        }
    }

	/// <summary>
	/// Adds or overwrites the name and raises OBJECT_NAME_CHANGED for any model.
	/// </summary>
	public void SetObjectName(string key, string name) {
		if (_objNames.ContainsKey(key)) {
			_objNames[key] = name;
		} else {
			_objNames.Add(key, name);
		}
		EventManager.ExecuteEvent(OBJECT_NAME_CHANGED);
	}

	/// <summary>
	/// Other players' names pass through the swear-word filter; the current user's own name is
	/// shown unfiltered.
	/// </summary>
	public string PlayerName {
		get {
			string pName = GetObjectName("P0");
			if (!_currUser) {
				pName = SwearWordsConfig.Current.SwearWordsFilter(pName);
			}
			return pName;
		}
	}
	public string FbName {
		get {
			return _fbName;
		}
		set {
			_fbName = value;
		}
	}
	//ObjectName

	//Event
	public bool IsEventPlayed(string eventName) {
		if (_events.ContainsKey(eventName)) {
			return _events[eventName];
		}
		return false;
	}

	/// <summary>
	/// Marks the event as played, adding it if it was never seen before.
	/// </summary>
	public void SetEventIsPlayed(string eventName) {
		if (_events.ContainsKey(eventName)) {
			_events[eventName] = true;
		} else {
			_events.Add(eventName, true);
		}
	}
	//Event

	//Task Process
	public bool IsActive(List<string> activeTasks, List<string> unactiveTasks) {
		for (int i = 0; i < activeTasks.Count; i++) {
			if (activeTasks[i].Length == 0 || GetTaskInfo(activeTasks[i]).Status == TaskStatus.Finish) {
				if (unactiveTasks[i].Length == 0 || GetTaskInfo(unactiveTasks[i]).Status != TaskStatus.Finish) {
					return true;
				}
			}
		}
		return activeTasks.Count == 0;
	}

	/// <summary>
	/// Each group passes through IsAllActive; the first passing group gives true, and no groups at
	/// all also gives true.
	/// </summary>
	public bool IsActive(List<List<string>> activeTasks, List<List<string>> unactiveTasks) {
		for (int i = 0; i < activeTasks.Count; i++) {
			if (IsAllActive(activeTasks[i], unactiveTasks[i])) {
				return true;
			}
		}
		return activeTasks.Count == 0;
	}

	/// <summary>
	/// Every non-empty required task must be Finish, and no non-empty blocking task may be Finish.
	/// Empty ids are skipped, so two empty lists give true.
	/// </summary>
	public bool IsAllActive(List<string> activeTasks, List<string> unActiveTasks) {
		bool allActive = true;
		for (int j = 0, jCount = activeTasks.Count; j < jCount; j++) {
			if (activeTasks[j].Length != 0 && GetTaskInfo(activeTasks[j]).Status != TaskStatus.Finish) {
				allActive = false;
			}
		}
		bool allUnActive = true;
		for (int j = 0, jCount = unActiveTasks.Count; j < jCount; j++) {
			if (unActiveTasks[j].Length != 0 && GetTaskInfo(unActiveTasks[j]).Status == TaskStatus.Finish) {
				allUnActive = false;
			}
		}
		return allActive && allUnActive;
	}

	/// <summary>
	/// Same pairing rule as IsActive(List, List), returning the first passing index. Unlike
	/// IsActive, empty lists give -1 rather than a pass.
	/// </summary>
	public int GetActiveIndex(List<string> startTasks, List<string> endTasks) {
		for (int i = 0; i < startTasks.Count; i++) {
			if (startTasks[i].Length == 0 || GetTaskInfo(startTasks[i]).Status == TaskStatus.Finish) {
				if (endTasks[i].Length == 0 || GetTaskInfo(endTasks[i]).Status != TaskStatus.Finish) {
					return i;
				}
			}
		}

		return -1;
	}

	//Task Process

	public UserModel GenerateVisit(UserModel user, string lockSkin) {
		UserModel ret = new UserModel(false);
		ret.Reset();
		ret.SetObjectName("P0", LangConfig.Current.GetRandomUserName());
		foreach (var item in user._tasks) {
			ret.GetTaskInfo(item.Key).DeserializeFromJson(item.Value.SerializeToJson());
		}

		SkinConfig config = SkinConfig.Current;
		Dictionary<string, int> canUnlockSkins = new Dictionary<string, int>();
		Dictionary<string, int> unlockedSkins = new Dictionary<string, int>();
		List<int> tmpCanLockSkins = new List<int>();
		List<int> tmpUnlockedSkins = new List<int>();

		// For each active grouped skin, one random still-locked visit-unlockable index goes into
		// canUnlockSkins and one random unlocked index other than the current one goes into
		// unlockedSkins.
		foreach (var item in user._skins) {
			var group = user.GetSkinGroupStatus(config.GetGroupIdBySkinId(item.Key));
			if (group == null) {
				continue;
			}

			if (!config.IsActive(item.Key, user)) {
				continue;
			}

			ret.GetSkinStatus(item.Key).DeserializeFromJson(item.Value.SerializeToJson(UserDataSerializeType.Local), UserDataDeserializeType.Local);
			SkinStatus itemStatus = user.GetSkinStatus(item.Key);
			List<SkinItem> itemConfigs = config.GetItems(item.Key);
			foreach (var itemConfig in itemConfigs) {
				if (!itemConfig.CanUnlockByVisit()) {
					continue;
				}

				if (itemStatus.UnlockSkins.Contains(itemConfig.index) || group.UnlockSkins.Contains(itemConfig.index)) {
                    if (itemStatus.CurrSkin != itemConfig.index)
                    {
                        tmpUnlockedSkins.Add(itemConfig.index);
                    }
				} else {
					tmpCanLockSkins.Add(itemConfig.index);
				}
			}

			if (tmpCanLockSkins.Count > 0) {
                canUnlockSkins.Add(item.Key, tmpCanLockSkins[UnityEngine.Random.Range(0, tmpCanLockSkins.Count)]);
				tmpCanLockSkins.Clear();
			}

			if (tmpUnlockedSkins.Count > 0) {
				unlockedSkins.Add(item.Key, tmpUnlockedSkins[UnityEngine.Random.Range(0, tmpUnlockedSkins.Count)]);
				tmpUnlockedSkins.Clear();
			}
		}
		// Random.Range with int bounds excludes the upper bound. So the locked count runs from 0
		// to the config maximum inclusive, and the unlocked count from n/3 + 1 to n, where n is
		// the number of copied skins: n = 9 gives 4 to 9.
		int lockSkinCount = UnityEngine.Random.Range(0, CommonConfig.VisitingGeneratedRandomLockSkinMaxCount + 1);
		int unlockSkinCount = UnityEngine.Random.Range(ret._skins.Count / 3, ret._skins.Count) + 1;
		string lockSkinId;
		int lockSkinIndex;
		SkinItem.GetIdAndIndex(lockSkin, out lockSkinId, out lockSkinIndex);
		// A valid active lockSkin is always shown and marked as a notice, and it cancels the
		// random locked picks.
		if (!string.IsNullOrEmpty(lockSkinId) && config.IsActive(lockSkinId, user)) {
			ret.GetSkinStatus(lockSkinId).CurrSkin = lockSkinIndex;
			ret._noticeSkinIds.Add(lockSkinId);
			unlockedSkins.Remove(lockSkinId);
			lockSkinCount = 0;
		}

		// A random key is reached by stepping the enumerator rand + 1 times. Each locked pick also
		// uses up one unlocked slot and removes the skin from the unlocked pool, so no skin is
		// chosen twice.
		while (lockSkinCount > 0 && canUnlockSkins.Count > 0) {
			int rand = UnityEngine.Random.Range(0, canUnlockSkins.Count);
			var item = canUnlockSkins.GetEnumerator();
			do {
				item.MoveNext();
			} while (rand-- > 0);
			ret.GetSkinStatus(item.Current.Key).CurrSkin = item.Current.Value;
			ret._noticeSkinIds.Add(item.Current.Key);
			unlockedSkins.Remove(item.Current.Key);
			unlockSkinCount--;

			canUnlockSkins.Remove(item.Current.Key);
			lockSkinCount--;
		}

		// Fills the remaining slots with random already-unlocked indices until the quota or the
		// pool runs out.
		while (unlockSkinCount > 0 && unlockedSkins.Count > 0) {
			int rand = UnityEngine.Random.Range(0, unlockedSkins.Count);
			var item = unlockedSkins.GetEnumerator();
			do {
				item.MoveNext();
			} while (rand-- > 0);

			ret.GetSkinStatus(item.Current.Key).CurrSkin = item.Current.Value;
			unlockedSkins.Remove(item.Current.Key);
			unlockSkinCount--;
		}

		ret._wishingTreeTapsCount = RandomGeneratedPlayerWishingTreeTapsCount();

        //<<20171217随机化头像>>
        ret._avatarId = MTRandom.GetRandomInt(1, 10);

		return ret;
	}

	/// <summary>
	/// For tree version 1 the range starts at 5 ribbons' worth of taps, so tapsPerRibbon 10 gives
	/// 50. Later versions start from the previous item's minTaps plus 5 of its ribbons. The range
	/// ends at the current tree's maxTaps.
	/// </summary>
	private int RandomGeneratedPlayerWishingTreeTapsCount () {
		WishingTreeConfigItem curTreeConfigItem = WishingTreeConfig.Current.GetCurTreeConfigItem(WishingTreeTapsCount);
		int min = 0;
		int max = 0;
		if (curTreeConfigItem.treeVersion == 1) {
			min = 5 * curTreeConfigItem.tapsPerRibbon;
			max = curTreeConfigItem.maxTaps;
		} else {
			WishingTreeConfigItem preTreeConfigItem = WishingTreeConfig.Current.items[curTreeConfigItem.treeVersion - 1];
			min = preTreeConfigItem.minTaps + preTreeConfigItem.tapsPerRibbon * 5;
			max = curTreeConfigItem.maxTaps;
		}
		return MTRandom.GetRandomInt(min, max);
	}

	/// <summary>
	/// Run on a visit model with the real player. A displayed index missing from the config is
	/// reset to the first configured item. Active skins the player has a status for, but whose
	/// displayed index is still locked for the player, are marked as notices.
	/// </summary>
	public void UpdateNoticeSkin(UserModel user) {
		_noticeSkinIds.Clear();
		SkinConfig config = SkinConfig.Current;
		foreach (var item in _skins) {
			SkinItem tmpSkinConfig = config.GetItem(item.Key, item.Value.CurrSkin);
			if (tmpSkinConfig == null) {
				List<SkinItem> defaultSkinConfigs = config.GetItems(item.Key);
				if (defaultSkinConfigs.Count > 0) {
					item.Value.CurrSkin = defaultSkinConfigs[0].index;
				}
			}
			if (!config.IsActive(item.Key, user)) {
				continue;
			}
			SkinStatus tmpStatus;
			if (user._skins.TryGetValue(item.Key, out tmpStatus)) {
				if (user.IsLockSkin(item.Key, item.Value.CurrSkin)) {
					_noticeSkinIds.Add(item.Key);
				}
			}
		}
    }
    
   
    public bool IsNoticeSkin(string id) {
		return _noticeSkinIds.Contains(id);
    }


    /// <summary>
    /// Counts as initialised once at least one model exists. If reflection finds no IDataModel
    /// types, Init repeats the scan on every call.
    /// </summary>
    private bool _hasInit
    {
        get
        {
            return _dataModels.Count > 0 ? true : false;
        }
    }
    /// <summary>
    /// Creates one instance of every type implementing IDataModel through its parameterless
    /// constructor and binds it to this user. It then sorts by ascending priority and maps each
    /// type to its index for lookups.
    /// </summary>
    private void Init()
    {
        if (_hasInit)
        {
            return;
        }

        foreach (var item in ReflectionUtils.GetTypesByInterface(typeof(IDataModel)))
        {
            IDataModel tmpModel = Activator.CreateInstance(item) as IDataModel;
            tmpModel.SetUserModel(this);
            _dataModels.Add(tmpModel);
        }

        _dataModels.Sort((a, b) =>
        {
            return ((int)a.GetPriority()).CompareTo((int)b.GetPriority());
        });
        for (int i = 0; i < _dataModels.Count; i++)
        {
            _dataModelsIndex.Add(_dataModels[i].GetType(), i);
        }
    }

    private List<IDataModel> _dataModels = new List<IDataModel>();
    private Dictionary<Type, int> _dataModelsIndex = new Dictionary<Type, int>();


    /// <summary>
    /// Looks up the exact type T; an unregistered type comes back as null through the cast.
    /// </summary>
    public T GetDataModel<T>() where T : IDataModel
    {
        return (T)GetDataModel(typeof(T));
    }

    /// <summary>
    /// Calls Init first, so the first lookup on a model that was never reset still finds its
    /// plug-in models.
    /// </summary>
    private IDataModel GetDataModel(Type type)
    {
        Init();
        if (_dataModelsIndex.ContainsKey(type))
        {
            return _dataModels[_dataModelsIndex[type]];
        }
        return null;
    }

    /// <summary>
    /// A main key already in the JSON logs an error and stops the loop, so that model and every
    /// later one are left out. A null result from a model is skipped.
    /// </summary>
    private void SerializeDataModels(MTJSONObject jsonData, UserDataSerializeType type)
    {
        if (jsonData == null)
        {
            return;
        }

        foreach (var item in _dataModels)
        {
            string tmpMainKey = item.GetMainKey();
            if (jsonData.dict.ContainsKey(tmpMainKey))
            {
                MTDebug.LogErrorFormat("chl [UserModel] The {0} key already exist.", tmpMainKey);
                return;
            }
            MTJSONObject tmpData = item.SerializeToJson(type);
            if (tmpData != null)
            {
                jsonData.Add(tmpMainKey, tmpData);
            }
        }
    }

    /// <summary>
    /// Only models whose main key is present are given data; a non-dictionary JSON is logged and
    /// ignored.
    /// </summary>
    private void DeserializeDataModels(MTJSONObject jsonData, UserDataDeserializeType type)
    {
        if (jsonData == null)
        {
            return;
        }
        if (!jsonData.isDict)
        {
            MTDebug.LogError("chl [UserModel] JsonData is not a dictionary.");
            return;
        }
        foreach (var item in _dataModels)
        {
            MTJSONObject tmpSubData = jsonData.Get(item.GetMainKey());
            if (tmpSubData != null)
            {
                item.DeserializeFromJson(tmpSubData, type);
            }
        }
    }

    private void ResetDataModels()
    {
        Init();
        foreach (var item in _dataModels)
        {
            item.Reset();
        }
    }

    /// <summary>
    /// Does not call Init, so it reaches only models already created, which Reset ensures for
    /// models made through Create.
    /// </summary>
    private void ChangeDataModelsUID () {
        foreach (var dataModel in _dataModels) {
            dataModel.ChangeUID();
        }
    }

}
