/*
 * Holds per-user video ad limits: remaining show counts per ad kind, cooldown reset timestamps, a
 * global unlock deadline and the ad config group index. Counts start at -1 and take the config
 * maxima on Reset or ResetRemainCounts. Each ResetTime method sets its timestamp coldDownTimeSecs
 * after now. CheckUnlockLimit moves the global deadline. All state round-trips through JSON, but
 * adsConfigIndex is written only for the current user.
 */
using System;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

public class VideoAdsModel
{
    private UserModel _user;
    private int _adsConfigIndex = 0;      //存储分组用

    public VideoAdsModel(UserModel user)
    {
        _user = user;
    }

    public int adsConfigIndex { get { return _adsConfigIndex; } set { _adsConfigIndex = value; } }

    public void RandomAdsConfigIndex()
    {
        // Runs only for the current user with a non-empty device id.
        if (_user.CurrUser && !string.IsNullOrEmpty(_user.devId))
        {
            // The last character of devId is parsed as a hex digit and taken modulo the group
            // count. For example, a trailing 'b' gives 11, and with 3 groups 11 % 3 = 2. A non-hex
            // last character makes Convert.ToUInt64 throw.
            int id = (int)Convert.ToUInt64(_user.devId.Substring(_user.devId.Length - 1, 1), 16) % CommonConfig.VideoAdsNewPlayerGroups.Count;
            if (id < 0 || id >= CommonConfig.VideoAdsNewPlayerGroups.Count)
            {
                Debug.LogError("错误的广告分组" + _user.devId + " " + id);
                adsConfigIndex = 0;
                return;
            }
            // Group entries are 1-based, so 1 is subtracted to get the stored index.
            adsConfigIndex = CommonConfig.VideoAdsNewPlayerGroups[id] - 1;
        }
    }

    /// <summary>
    /// int.MaxValue means not yet set; InitUnlockLimit replaces it with now plus unlockDaysSeconds.
    /// </summary>
    public int _nextUnlockTimeGlobal = int.MaxValue;    // 下次解锁全局计数时间

    #region 所有次数统计（灵活删减广告）
    public int remainCountTotal = -1;                     //全部
    public int remainCountTask = -1;                      //任务奖励
    public int remainCountEnergy = -1;                    //体力
    public int remainCountBuildingSpeedUp = -1;           //任务加速
    public int remainCountLevelWin = -1;                  //领取金币翻倍
    #endregion


    #region 下次恢复计数时间(时间戳)

    public int nextResetTimeDoubleLevelWinCoins = -1;         //重置领取3倍金币的时间
    public int nextResetTimeAdd5 = -1;                        //重置额外加五次移动数时间
    public int nextResetTimeTotal = -1;                       //重置总计数时间
    #endregion

    public void ResetTimeTotal()
    {
        int timeSampAmp = (int)TimeUtil.GetUTCTimestamp();
        nextResetTimeTotal = timeSampAmp + VideoAdsConfig.Current.coldDownTimeSecs;
    }

    public void ResetTimeAdd5()
    {
        int timeSampAmp = (int)TimeUtil.GetUTCTimestamp();
        nextResetTimeAdd5 = timeSampAmp + VideoAdsConfig.Current.coldDownTimeSecs;
    }

    public void ResetTimeDoubleLevelWinCoins()
    {
        int timeSampAmp = (int)TimeUtil.GetUTCTimestamp();
        nextResetTimeDoubleLevelWinCoins = timeSampAmp + VideoAdsConfig.Current.coldDownTimeSecs;
    }

    /// <summary>
    /// 检查解锁时间是否到了。
    /// 返回true代表到了
    /// </summary>
    /// <returns></returns>
    public bool CheckUnlockLimit()
    {
        InitUnlockLimit();  // 到这里不可能为MaxValue了，防止出错处理而已,玩家未做过一次广告不能通过检查
        // Example with unlockDaysSeconds 100 and a deadline of 1000. At 850 the deadline is more
        // than one window away, so it is pulled in to 950 and the check passes. At 950 it passes
        // unchanged. At 1001 the deadline becomes 0 and the check fails.
        int timeSampAmp = (int)TimeUtil.GetUTCTimestamp();

        // 未过期，检查是否需要恢复时间
        if (timeSampAmp < _nextUnlockTimeGlobal - VideoAdsConfig.Current.unlockDaysSeconds)
        {
            _nextUnlockTimeGlobal = timeSampAmp + VideoAdsConfig.Current.unlockDaysSeconds;
            return true;
        }

        // 过期没解锁，重制时间
        if (timeSampAmp > _nextUnlockTimeGlobal)
        {
            // Once the deadline is 0, every later call fails here: the timestamp is always larger,
            // and InitUnlockLimit only acts on int.MaxValue.
            _nextUnlockTimeGlobal = 0;
            return false;
        }

        return true;
    }

    public void InitUnlockLimit()
    {
        if (_nextUnlockTimeGlobal == int.MaxValue)
        {
            _nextUnlockTimeGlobal = (int)TimeUtil.GetUTCTimestamp() + VideoAdsConfig.Current.unlockDaysSeconds;
        }
    }

    public void Reset()
    {
        // Counts go back to the config maxima, while the reset timestamps go to -1.
        ResetRemainCounts();
        nextResetTimeDoubleLevelWinCoins = -1;
        nextResetTimeAdd5 = -1;
        nextResetTimeTotal = -1;
    }

    public void ResetRemainCounts()
    {
        remainCountTotal = VideoAdsConfig.Current.totalShowCountMax;
        remainCountTask = VideoAdsConfig.Current.taskShowCountMax;
        remainCountEnergy = VideoAdsConfig.Current.energyShowCountMax;
        remainCountLevelWin = VideoAdsConfig.Current.levelWinShowCountMax;
        remainCountBuildingSpeedUp = VideoAdsConfig.Current.buildingSpeedUpCountMax;
    }

    public void DeserializeFromJson(MTJSONObject curJson)
    {
        if (curJson == null)
        {
            return;
        }
        // Existing values are the defaults, so missing keys keep the in-memory state. The
        // exceptions are the global unlock time, which defaults to 0, and adsConfigIndex, which
        // becomes 0 when absent.
        remainCountTotal = curJson.GetInt("remainCountTotal", remainCountTotal);
        remainCountTask = curJson.GetInt("remainCountTask", remainCountTask);
        remainCountBuildingSpeedUp = curJson.GetInt("remainCountBuildingSpeedUp", remainCountBuildingSpeedUp);
        remainCountLevelWin = curJson.GetInt("remainCountLevelWin", remainCountLevelWin);
        remainCountEnergy = curJson.GetInt("remainCountEnergy", remainCountEnergy);
        nextResetTimeDoubleLevelWinCoins = curJson.GetInt("nextResetTimeDoubleLevelWinCoins", nextResetTimeDoubleLevelWinCoins);
        nextResetTimeAdd5 = curJson.GetInt("nextResetTimeAdd5", nextResetTimeAdd5);
        nextResetTimeTotal = curJson.GetInt("nextResetTimeTotal", nextResetTimeTotal);
        _nextUnlockTimeGlobal = curJson.GetInt("nextUnlockTimeGlobal", 0);

        if (curJson.Get("adsConfigIndex") != null)
        {
            adsConfigIndex = curJson.Get("adsConfigIndex").i;
        }
        else
        {
            adsConfigIndex = 0;
        }
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject js = MTJSONObject.CreateDict();
        js.Set("remainCountTotal", remainCountTotal);
        js.Set("remainCountTask", remainCountTask);
        js.Set("remainCountEnergy", remainCountEnergy);
        js.Set("remainCountBuildingSpeedUp", remainCountBuildingSpeedUp);
        js.Set("remainCountLevelWin", remainCountLevelWin);
        js.Set("nextResetTimeDoubleLevelWinCoins", nextResetTimeDoubleLevelWinCoins);
        js.Set("nextResetTimeAdd5", nextResetTimeAdd5);
        js.Set("nextResetTimeTotal", nextResetTimeTotal);
        js.Set("nextUnlockTimeGlobal", _nextUnlockTimeGlobal);
        // adsConfigIndex is only written for the current user, so a save made for any other user
        // loads it as 0.
        if (_user.CurrUser)
        {
            js.Set("adsConfigIndex", adsConfigIndex);
        }
        return js;
    }
}
