/*
 * Tracks a daily bonus that repeats in cycles of CYCLE_COUNT days. Check decides whether a new
 * bonus day has begun. Claim records the rewards under the current day of the cycle and advances
 * dayIndex. The JSON methods persist the same fields. Check and Claim share lastShowTime: a claim
 * stamps the server time that the next Check compares against. lastShowTipTime and hasShowTipToday
 * track whether a tip has been shown on the current day.
 */
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;

/// <summary>
/// One claimed day: its position within the cycle and the rewards received on it.
/// </summary>
public class DailyRewardDataItem
{
    public int _dayIndex = 1;
    public List<SystemAwardItem> _reward = new List<SystemAwardItem>();

    public DailyRewardDataItem(int dayIndex, List<SystemAwardItem> reward)
    {
        _dayIndex = dayIndex;
        _reward = reward;
    }
}

public class HopDailyBonusModel
{
    public const int CYCLE_COUNT = 5;
    public const int CYCLE_TIME = 72000;

    public bool hasShowTipToday = false;
    public int nextShowTime = -1;
    public long lastShowTime = -1;
    public int dayIndex = 1;
    
    public long lastShowTipTime = -1;
    public List<DailyRewardDataItem> _dailyRewardData = new List<DailyRewardDataItem>();
    
    /// <summary>
    /// Maps the running day count onto 1..CYCLE_COUNT. For example, dayIndex 7 gives ((7 - 1) % 5)
    /// + 1 = 2.
    /// </summary>
    public int dayIndexInCycle { get { return ((dayIndex - 1) % CYCLE_COUNT) + 1; } }              //返回在周期内的天数

    public bool Check(int dayIndex)
    {
        // With cheats on and the cheat panel flag set, every other rule is skipped and the bonus
        // is always open.
        if (GameManager.Instance != null && GameManager.Instance.IsCheat)
        {
            if (CheatPanel.dailyBonusAlwaysOpen)
            {
                return true;
            }
        }

        // nextShowTime is filled in lazily from the install time on the first Check, but it plays
        // no part in the value Check returns.
        if (nextShowTime == -1)
        {
            nextShowTime = GameManager.Instance.User.InstallTime + CommonConfig.dailyBonusTimeFirstDayMinutes * 60;
        }

        // Level gate: with CurrMaxLevel 4 and an enable level of 6, 4 + 1 < 6, so the bonus stays
        // closed.
        if (GameManager.Instance.User.CurrMaxLevel + 1 < CommonConfig.dailyBonuesEnableLevel)
        {
            return false;
        }

        // Before any claim, a new day counts as begun once server time passes the install time
        // plus the first-day delay. After a claim, it counts once the server day has changed since
        // lastShowTime.
        bool isNewCycleDay = false;

        // 是否一个新的周期了
        if (lastShowTime == -1)
        {
            isNewCycleDay = (TimeManager.Instance.ServerTime > GameManager.Instance.User.InstallTime + CommonConfig.dailyBonusTimeFirstDayMinutes * 60);
        }
        else
        {
            isNewCycleDay = TimeManager.IsCrossDayServer(lastShowTime);
        }

        // The tip flag is cleared only when a new bonus day has begun and the last tip was also
        // shown on an earlier server day.
        if (isNewCycleDay && TimeManager.IsCrossDayServer(lastShowTipTime))
        {
            hasShowTipToday = false;
        }

        return isNewCycleDay;
    }

    public void MarkHasShowTipToday()
    {
        hasShowTipToday = true;
        lastShowTipTime = TimeManager.Instance.ServerTime;
    }

    public void Claim(List<SystemAwardItem> rewards)
    {
        // All three times are stamped together, so the next Check sees a new day only after the
        // server day changes from this moment.
        nextShowTime = (int)TimeUtil.GetUTCTimestamp() + CYCLE_TIME;
        lastShowTime = TimeManager.Instance.ServerTime;
        lastShowTipTime = TimeManager.Instance.ServerTime;
        // 添加当天的领取数据
        DailyRewardDataItem item = _dailyRewardData.Find(obj => { return obj._dayIndex == dayIndexInCycle; });
        // An earlier record for the same in-cycle day is removed first, so Claim never adds a
        // second entry for that day.
        if (item != null)
        {
            _dailyRewardData.Remove(item);
        }
        _dailyRewardData.Add(new DailyRewardDataItem(dayIndexInCycle, rewards));

        dayIndex++;

        // This runs after dayIndex++, so the value sent is the new in-cycle day minus one.
        // Claiming at dayIndex 3 sends 3; claiming at dayIndex 5 moves to day 1 and sends 0.
        ScientificRevenueManager.SendKVPMsg("DailyChest", dayIndexInCycle - 1);
        UnitySocial.Instance.TryDailyBoundsIndexAchievement(dayIndex);
    }

    public void DeserializeFromJson(MTJSONObject curJson)
    {
        nextShowTime = curJson.GetInt("nextShowTime", -1);
        lastShowTime = curJson.GetLong("lastShowTime", -1);
        dayIndex = curJson.GetInt("dayIndex", 1);
        hasShowTipToday = curJson.GetBool("hasShowTipToday", false);
        lastShowTipTime = curJson.GetLong("lastShowTipTime", -1);
        MTJSONObject dailyRewardData = curJson.Get("dailyRewardData");
        // The in-memory list is replaced only when the JSON holds a non-empty list. Otherwise, the
        // entries already loaded are kept.
        if (dailyRewardData != null && dailyRewardData.isList)
        {
            List<MTJSONObject> items = dailyRewardData.list;
            if (items != null && items.Count > 0)
            {
                _dailyRewardData.Clear();
                for (int i = 0; i < items.Count; i++)
                {
                    MTJSONObject dayItem = items[i];
                    int id = dayItem.GetInt("dayIndex", 0);
                    List<SystemAwardItem> rewards = new List<SystemAwardItem>();
                    List<MTJSONObject> rewardItems = dayItem.Get("rewards").list;
                    for (int j = 0; j < rewardItems.Count; j++)
                    {
                        var reward = new SystemAwardItem(rewardItems[j]);
                        rewards.Add(reward);
                    }
                    // Days with no rewards are dropped on load.
                    if (rewards.Count > 0)
                    {
                        _dailyRewardData.Add(new DailyRewardDataItem(id, rewards));
                    }
                }
            }
        }
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject js = MTJSONObject.CreateDict();
        js.Set("nextShowTime", nextShowTime.ToString());
        js.Set("lastShowTime", lastShowTime.ToString());
        js.Set("dayIndex", dayIndex.ToString());
        js.Set("hasShowTipToday", hasShowTipToday.ToString());
        js.Set("lastShowTipTime", lastShowTipTime.ToString());
        MTJSONObject rewardData = MTJSONObject.CreateList();
        if (_dailyRewardData.Count > 0)
        {
            for (int i = 0; i < _dailyRewardData.Count; i++)
            {
                MTJSONObject dayItem = MTJSONObject.CreateDict();
                dayItem.Set("dayIndex", _dailyRewardData[i]._dayIndex.ToString());
                MTJSONObject rewardItem = MTJSONObject.CreateList();
                if (_dailyRewardData[i]._reward.Count > 0)
                {
                    List<SystemAwardItem> items = _dailyRewardData[i]._reward;
                    for (int j = 0; j < items.Count; j++)
                    {
                        MTJSONObject item = MTJSONObject.CreateDict();
                        item.Set("type", (int)items[j].type);
                        item.Set("subType", items[j].subType.ToString());
                        item.Set("num", items[j].num);
                        item.Set("trackSource", (int)items[j].trackSource);
                        rewardItem.Add(item);
                    }
                    // dayItem is added only inside this branch, so a day whose reward list is
                    // empty produces no JSON entry at all.
                    dayItem.Set("rewards", rewardItem);
                    rewardData.Add(dayItem);
                }
            }
        }
        js.Set("dailyRewardData", rewardData);
        return js;
    }

    /// <summary>
    /// Returns the model to its first-run state: no show times, day 1, no tip shown and no recorded
    /// rewards. The next Check therefore derives nextShowTime from the install time again.
    /// </summary>
    public void Reset()
    {
        nextShowTime = -1;
        lastShowTime = -1;
        dayIndex = 1;
        hasShowTipToday = false;
        lastShowTipTime = -1;
        _dailyRewardData.Clear();
    }
}
