/*
 * Tracks the player's progress in the balloon daily event and ranks the player against simulated
 * opponents. Each NPCModel grows its own bomb count over time: it steps forward from its last
 * refresh in fixed gaps, caps how many steps count each day, and also reacts to large player
 * gains. The user model owns the NPC list and a rank list that holds one row for the player plus
 * one per NPC, and InsertNewNPC keeps the two lists in step. OnBombCountChanged and
 * RefreshRankList both go through RefreshNPCs, and RefreshRankList then sorts and ranks the rows.
 * All of this state, NPCs included, round-trips through JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;
using QuabeRex.Actions;
using System;
using UnityEngine.UI;

public class BalloonActivityUserModel : ActivityUserModel
{
    public class NPCModel
    {
        public string fbID;
        public string defaultHeadIconID;
        public string name;
        public int bombCount;
        public long lastRefreshTime;

        string _groupId;
        BalloonActivityConfig.NPCGroupConf _conf;
        int _maxLevelPerDay;
        int _startRefreshSec;
        int _levelPassedCurDay;

        MTJSONObject _data;

        /// <summary>
        /// Rerolls the daily cap and the random start offset only when the NPC moves to a different
        /// group, so repeated calls with the same group keep its daily schedule. The offset is at
        /// most refreshTime minutes and is stored in seconds. The +1 makes the maximum reachable,
        /// because int Random.Range excludes its upper bound.
        /// </summary>
        public void SetConf(string groupId, BalloonActivityConfig.NPCGroupConf conf)
        {
            _conf = conf;
            if (_groupId != groupId)
            {
                _maxLevelPerDay = GetMaxLevelPerDay();
                _startRefreshSec = UnityEngine.Random.Range(0, _conf.refreshTime + 1) * 60;
                _groupId = groupId;
            }
        }

        public void RefreshBombCount(int playerBombCount, long now)
        {
            // A now of 0 means the current UTC time.
            if (now == 0)
            {
                now = TimeUtil.GetUTCTimestamp();
            }

            var act = ActivityManager.Instance.GetController(ActivityType.DailyEvent_Balloon).GetConfig();
            // The local hour and minute at which the activity opened mark where each event day
            // begins.
            var actStart = TimeUtil.FromUTCTimestamp(act.OpenTime).ToLocalTime();
            int refreshHour = actStart.Hour;
            int refreshMinute = actStart.Minute;

            // On the first refresh, the clock is anchored to the activity's open time and a
            // starting count is rolled.
            if (lastRefreshTime == 0)
            {
                lastRefreshTime = ActivityManager.Instance.GetController(ActivityType.DailyEvent_Balloon).GetConfig().OpenTime;
                bombCount = UnityEngine.Random.Range(_conf.minStartBombs, _conf.maxStartBombs + 1);
            }

            // Combo bonus example: a player gain of 20 with a rolled 30 percent adds 20*30/100 = 6
            // bombs, rounded down by integer division.
            if (playerBombCount >= _conf.comboJudgeBoomCount)
            {
                int percent = UnityEngine.Random.Range(_conf.minComboBoomPer, _conf.maxComboBoomPer + 1);
                bombCount += playerBombCount * percent / 100;
            }

            // Catches up one refreshTimeGap at a time. With a 30 minute gap and 95 minutes
            // elapsed, steps land at 30, 60 and 90, and the remaining 5 minutes wait for a later
            // call. Exactly one gap elapsed does not step, because the test is strict.
            while (now - lastRefreshTime > _conf.refreshTimeGap * 60)
            {
                long nextRefreshTime = lastRefreshTime + _conf.refreshTimeGap * 60;
                // Entering a new event day rerolls the cap and the start offset and clears the
                // count for the day.
                if (TimeManager.IsCrossDay(nextRefreshTime, lastRefreshTime, actStart.Hour))
                {
                    _maxLevelPerDay = GetMaxLevelPerDay();
                    _startRefreshSec = UnityEngine.Random.Range(0, _conf.refreshTime + 1) * 60;
                    _levelPassedCurDay = 0;
                }

                DateTime refreshDateTime = TimeUtil.FromUTCTimestamp(now).ToLocalTime();
                DateTime nextRefreshDateTime = TimeUtil.FromUTCTimestamp(nextRefreshTime).ToLocalTime();

                //判断是不是跨了一天
                int refreshDateTimeDayOfYear = refreshDateTime.Year * 365 + refreshDateTime.DayOfYear; //获取刷新的天数
                int nextRefreshDateTimeDayOfYear = nextRefreshDateTime.Year * 365 + nextRefreshDateTime.DayOfYear; //获取下个刷新的天数
                // True when the step being replayed falls on an earlier day than now, or on the
                // same day while now's local time is still before the opening hour and minute.
                // Such steps count without the offset check. Day indexes are built as year*365
                // plus day of year.
                bool isNewDay = (nextRefreshDateTimeDayOfYear < refreshDateTimeDayOfYear ||
                                 nextRefreshDateTimeDayOfYear == refreshDateTimeDayOfYear && refreshDateTime.Hour < refreshHour ||
                                 nextRefreshDateTimeDayOfYear == refreshDateTimeDayOfYear && refreshDateTime.Hour == refreshHour && refreshDateTime.Minute < refreshMinute);

                bool isSameDayAndRefreshed = false;
                // Otherwise a step counts only once its offset into the event day, measured from
                // the open time, reaches _startRefreshSec. For example, with an offset of 3600 and
                // a 30 minute gap, the 30 minute step is skipped and the 60 minute step counts.
                if (!isNewDay)
                {
                    long ts = nextRefreshTime - act.OpenTime;
                    int sec = (int)(ts % (24 * 60 * 60));
                    isSameDayAndRefreshed = sec >= _startRefreshSec;
                }

                if (isNewDay || isSameDayAndRefreshed)
                {
                    if (_levelPassedCurDay < _maxLevelPerDay) // 从活动开始到第二天让NPC增加炸弹数(由于每天刷新开始时间是随机的，所以需要判断一下是不是满足随机的时间)
                    {
                        _levelPassedCurDay++;
                        bombCount += UnityEngine.Random.Range(_conf.minBoomCountPerMission, _conf.maxBoomCountPerMission + 1);
                    }
                }

                // The clock advances even for steps that added nothing, so skipped steps are never
                // replayed.
                lastRefreshTime = nextRefreshTime;
            }
        }

        int GetMaxLevelPerDay()
        {
            // Turns a random duration in minutes into a number of steps, e.g. 120 to 180 minutes
            // with a 30 minute gap gives 4 to 6 counted steps a day.
            return UnityEngine.Random.Range(_conf.minRefreshTimeDuration, _conf.maxRefreshTimeDuration + 1) / _conf.refreshTimeGap;
        }

        public MTJSONObject SerializeToJson()
        {
            // Reuses the dict from the last DeserializeFromJson, so serializing fills that same
            // object.
            if (_data == null)
            {
                _data = MTJSONObject.CreateDict();
            }
            var data = _data;

            data.Add("fbID", fbID);
            data.Add("defaultHeadIconID", defaultHeadIconID);
            data.Add("name", name);
            data.Add("bombCount", bombCount);
            data.Add("lastRefreshTime", lastRefreshTime);
            data.Add("maxLevelPerDay", _maxLevelPerDay);
            data.Add("startRefreshSec", _startRefreshSec);
            data.Add("levelPassedCurDay", _levelPassedCurDay);

            return data;
        }

        /// <summary>
        /// A null record falls back to Reset.
        /// </summary>
        public void DeserializeFromJson(MTJSONObject data)
        {
            _data = data;
            if (data != null)
            {
                fbID = data.GetString("fbID", string.Empty);
                defaultHeadIconID = data.GetString("defaultHeadIconID", string.Empty);
                name = data.GetString("name", string.Empty);
                bombCount = data.GetInt("bombCount");
                lastRefreshTime = data.GetLong("lastRefreshTime");
                _maxLevelPerDay = data.GetInt("maxLevelPerDay");
                _startRefreshSec = data.GetInt("startRefreshSec");
                _levelPassedCurDay = data.GetInt("levelPassedCurDay");
            }
            else
            {
                Reset();
            }
        }

        /// <summary>
        /// Keeps the group, conf, daily cap and start offset. Because lastRefreshTime returns to 0,
        /// the next RefreshBombCount re-anchors to the open time and rolls a new starting count.
        /// </summary>
        public void Reset()
        {
            fbID = null;
            defaultHeadIconID = null;
            name = null;
            bombCount = 0;
            lastRefreshTime = 0;
            _levelPassedCurDay = 0;
        }
    }

    /// <summary>
    /// One row of the ranking. NPC rows read their count and time from the live NPCModel, so
    /// sorting sees current values, while the player's row holds copies set by SetSelfData.
    /// </summary>
    public class RankListItemData
    {
        public int index;
        public int rank;
        public long refreshTime;

        long _selfLastGotBombTime;
        int _selfBombCount;
        NPCModel _npcModel;

        public int bombCount
        {
            get
            {
                return isSelf ? _selfBombCount : _npcModel.bombCount;
            }
        }

        public long lastGotBombTime
        {
            get
            {
                // For an NPC, the last refresh time serves as the time it got its bombs, which
                // orders ties in RefreshRankList.
                return isSelf ? _selfLastGotBombTime : _npcModel.lastRefreshTime;
            }
        }

        public bool isSelf
        {
            get; private set;
        }

        public void SetSelfData(int bombCount, long lastGotBombTime)
        {
            isSelf = true;
            _selfBombCount = bombCount;
            _selfLastGotBombTime = lastGotBombTime;
        }

        public void SetNPCData(NPCModel npcModel)
        {
            _npcModel = npcModel;
        }

        /// <summary>
        /// The player's row shows the Facebook portrait and the player name. An NPC with an fbID
        /// gets a bundled portrait named by that ID, and otherwise an avatar icon built from
        /// defaultHeadIconID.
        /// </summary>
        public void SetHeadIconAndName(Image img, Text nameTxt)
        {
            if (isSelf)
            {
                img.sprite = FacebookHelper.Instance.GetUserHeadPortrait();
                nameTxt.text = GameManager.Instance.User.PlayerName;
            }
            else
            {
                if (!string.IsNullOrEmpty(_npcModel.fbID))
                {
                    img.sprite = AssetBundleManager.Instance.LoadAsset<Sprite>(string.Format(
                        "Assets/Art/AbResources/Activity/DailyEventBalloon/FacebookHeadPortrait/{0}.png", _npcModel.fbID));
                    img.gameObject.SetActive(true);
                }
                else
                {
                    img.sprite = AssetUtility.CreateIconImage("Avata" + _npcModel.defaultHeadIconID);
                    img.gameObject.SetActive(true);
                }

                nameTxt.text = _npcModel.name;
            }
        }
    }

    public string playerGroup;
    public int bombCount;
    public int lastBombCount;
    public long lastGotBombTime;
    public List<SystemAwardItem> periodOneAwardsCache = new List<SystemAwardItem>();
    public List<SystemAwardItem> periodTwoAwardsCache = new List<SystemAwardItem>();
    public const int PERIOD_0 = 0;
    public const int PERIOD_1 = 1;
    public const int PERIOD_2 = 2;
    public int period;
    /// <summary>
    /// Pending change in bombs, possibly negative, which OnBombCountChanged folds into bombCount.
    /// </summary>
    public int bombCache;
    public bool hasGotBaseAwards;
    public bool hasGotRankAwards;

    /// <summary>
    /// Zero means not yet set, and RefreshRankList then sets both to one past the last row.
    /// </summary>
    public int lastShownRank;
    public int lastShowIndex;

    /// <summary>
    /// The player's row is created first and stays in this list through every sort, and
    /// InsertNewNPC adds one row for each NPC in npcs.
    /// </summary>
    public List<RankListItemData> rankList = new List<RankListItemData>();
    public RankListItemData selfRankListItemData;
    public List<NPCModel> npcs = new List<NPCModel>();

    public bool hasGotNPCHeadIconsAndNames;

    public BalloonActivityUserModel()
    {
        InitNPCList();
        InitRankList();
    }

    void InitNPCList()
    {
        npcs.Clear();
    }

    void InitRankList()
    {
        rankList.Clear();
        selfRankListItemData = new RankListItemData();
        selfRankListItemData.SetSelfData(bombCount, lastGotBombTime);
        rankList.Add(selfRankListItemData);
    }

    /// <summary>
    /// lastGotBombTime and the award caches are not cleared here, so the new player row takes the
    /// current lastGotBombTime.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        playerGroup = null;
        bombCount = 0;
        lastBombCount = 0;
        period = 0;
        lastShownRank = 0;
        lastShowIndex = 0;
        bombCache = 0;
        hasGotBaseAwards = false;
        hasGotRankAwards = false;
        hasGotNPCHeadIconsAndNames = false;
        InitNPCList();
        InitRankList();
    }

    public override MTJSONObject SerializeToJson()
    {
        var data = base.SerializeToJson();
        data.Add("playerGroup", playerGroup);
        data.Add("bombCount", bombCount);
        data.Add("lastBombCount", lastBombCount);
        data.Add("lastGotBombTime", lastGotBombTime);
        data.Add("period", period);
        data.Add("lastShownRank", lastShownRank);
        data.Add("lastShowIndex", lastShowIndex);
        data.Add("hasGotBaseAwards", hasGotBaseAwards);
        data.Add("hasGotRankAwards", hasGotRankAwards);
        data.Add("hasGotNPCHeadIconsAndNames", hasGotNPCHeadIconsAndNames);

        // NPCs are written in list order, so on reload each record returns to the same position in
        // npcs.
        var npcData = MTJSONObject.CreateList();
        var arr = npcData.list;
        foreach (var npc in npcs)
        {
            arr.Add(npc.SerializeToJson());
        }
        data.Add("npcData", npcData);

        return data;
    }

    public override void DeserializeFromJson(MTJSONObject data)
    {
        base.DeserializeFromJson(data);

        if (data != null)
        {
            playerGroup = data.GetString("playerGroup", string.Empty);
            bombCount = data.GetInt("bombCount");
            lastBombCount = data.GetInt("lastBombCount");
            lastGotBombTime = data.GetLong("lastGotBombTime");
            period = data.GetInt("period");
            lastShownRank = data.GetInt("lastShownRank");
            lastShowIndex = data.GetInt("lastShowIndex");
            hasGotBaseAwards = data.GetBool("hasGotBaseAwards");
            hasGotRankAwards = data.GetBool("hasGotRankAwards");
            hasGotNPCHeadIconsAndNames = data.GetBool("hasGotNPCHeadIconsAndNames");

            // Grows npcs through InsertNewNPC so each restored NPC also gets a rank row. NPCs past
            // the stored count keep their current state.
            var npcData = data.Get("npcData");
            if (npcData != null)
            {
                var arr = npcData.list;
                for (int i = 0, icnt = arr.Count; i < icnt; i++)
                {
                    if (i >= npcs.Count)
                    {
                        InsertNewNPC();
                    }
                    npcs[i].DeserializeFromJson(arr[i]);
                }
            }
        }
        else
        {
            Reset();
        }
    }

    /// <summary>
    /// lastBombCount must be taken before the cache is applied, because it passes bombCount
    /// - lastBombCount to every NPC as the player's gain. The total never drops below zero: 3 with
    /// a cache of -5 becomes 0, which is a gain of -3.
    /// </summary>
    public void OnBombCountChanged()
    {
        lastBombCount = bombCount;
        bombCount = Mathf.Max(bombCount + bombCache, 0);
        RefreshNPCs(bombCount - lastBombCount);
        bombCache = 0;
        // The base model's lastRefreshTime becomes the player's tie-break time in the ranking.
        lastGotBombTime = lastRefreshTime;
    }

    NPCModel InsertNewNPC()
    {
        var npc = new NPCModel();
        npcs.Add(npc);

        var item = new RankListItemData();
        item.SetNPCData(npc);
        rankList.Add(item);

        return npc;
    }

    public void RefreshRankList()
    {
        selfRankListItemData.SetSelfData(bombCount, lastGotBombTime);
        RefreshNPCs();

        // Orders rows by descending bomb count, and on a tie whoever got their bombs earlier comes
        // first.
        rankList.Sort((item1, item2) =>
        {
            if (item1.bombCount == item2.bombCount)
            {
                return item1.lastGotBombTime.CompareTo(item2.lastGotBombTime);
            }
            return item2.bombCount.CompareTo(item1.bombCount);
        });

        rankList[0].rank = 1;
        rankList[0].index = 0;

        // The list is never empty because it always holds the player's row. Ranks are shared on
        // ties and then skip: counts 10, 10, 8 give ranks 1, 1, 3, since rankStep counts the rows
        // that tied the previous rank.
        int cnt = rankList.Count;
        int rankStep = 0;
        for (int i = 1; i < cnt; i++)
        {
            if (rankList[i].bombCount == rankList[i - 1].bombCount)
            {
                rankList[i].rank = rankList[i - 1].rank;
                rankStep += 1;
            }
            else
            {
                rankList[i].rank = rankList[i - 1].rank + +rankStep + 1;
                rankStep = 0;
            }
            rankList[i].index = rankList[i - 1].index + 1;
        }

        // For example, with six rows and a last rank of 6, the first call sets lastShownRank to 7
        // and lastShowIndex to 6.
        if (lastShownRank == 0)
        {
            lastShownRank = rankList[rankList.Count - 1].rank + 1;
            lastShowIndex = rankList[rankList.Count - 1].index + 1;
        }
    }

    /// <summary>
    /// Fills NPC slots in order across the NPC groups of the player's group, which is chosen from
    /// the daily passed level count. The NPC at position n always takes slot n, so a group change
    /// reassigns existing NPCs and makes SetConf reroll their schedules. NPCs past the needed count
    /// are not refreshed but keep their rank rows.
    /// </summary>
    void RefreshNPCs(int playerBombGotInLevel = 0)
    {
        //检查以下NPC池中的数量是否大于等于当前的
        int npcCount = 0;
        var model = GameManager.Instance.User.GetDataModel<DailyPassLevelCountUserModel>();
        var group = BalloonActivityConfig.Current.GetPlayerGroupConf(model.DailyPassLevelCount);
        playerGroup = group.groupId;
        foreach (var npcGroupId in group.npcGroups)
        {
            var npcGroup = BalloonActivityConfig.Current.GetNPCGroupConf(npcGroupId);
            for (int i = 0; i < npcGroup.npcCount; i++)
            {
                NPCModel npc = null;
                if (npcs.Count > npcCount)
                {
                    npc = npcs[npcCount];
                }
                else
                {
                    // A new NPC gets a random avatar number and name, and SetNPCHeadIconsAndNames
                    // may later replace them.
                    npc = InsertNewNPC();
                    npc.defaultHeadIconID = MTRandom.GetRandomInt(1, 10).ToString();
                    npc.name = LangConfig.Current.GetRandomUserName();
                }
                npc.SetConf(npcGroupId, npcGroup);
                // Passes the player's gain for the combo rule. RefreshRankList passes 0, which
                // triggers a combo only if the threshold is 0 or less. A lastRefreshTime of 0
                // makes the NPC use the current time.
                npc.RefreshBombCount(playerBombGotInLevel, lastRefreshTime);
                npcCount++;
            }
        }
    }

    /// <summary>
    /// Spreads the given entries over distinct random NPCs, and once every NPC has one, the
    /// remaining entries are ignored. The flag is set however many entries arrived.
    /// </summary>
    public void SetNPCHeadIconsAndNames(List<MTJSONObject> data)
    {
        var randomIndexes = new List<int>();

        //生成 索引列表 这样就不会出现重复的 [1, 2, 3, 4, 5]
        for (int i = 0, icnt = npcs.Count; i < icnt; i++)
        {
            randomIndexes.Add(i);
        }

        for (int i = 0, icnt = data.Count; i < icnt; i++)
        {
            //随机一个 索引
            int index = randomIndexes[UnityEngine.Random.Range(0, randomIndexes.Count)];
            //得到 NPCModel
            NPCModel npc = npcs[index];
            //赋值 FBID and Name
            npc.fbID = data[i].GetString("fbId", string.Empty);
            npc.name = data[i].GetString("name", string.Empty);
            //移除掉 索引
            randomIndexes.Remove(index);
            //如果空了 直接return不进行操作
            if (randomIndexes.Count == 0)
            {
                break;
            }
        }

        hasGotNPCHeadIconsAndNames = true;
    }
}
