/*
 * Holds the rules for rewarded video ads: unlock levels, per-feature show limits, rewards,
 * cooldown and speed-up durations. Init loads one instance per file in VideoAdsEnums.fileNames.
 * Current returns the instance at the signed-in user's ads config index, or a fresh default
 * instance when there is no user. The properties convert time settings given in days or hours to
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class VideoAdsConfig
{
    /// <summary>
    /// The lowest of the five feature unlock levels, computed in the parsing constructor; instances
    /// built without config data leave it 0.
    /// </summary>
    public int minUnlockLevel;
    public int unlockDays = 7;
    public bool neadRecordPay = true;
    public float coldDownTimeHours = 20f;
    public int totalShowCountMax = 10;
    public int taskUnlockLevel = VideoAdsConfig.UNLOCK_LEVEL;
    public int taskShowCountMax = 3;
    public int taskCoinsReward = 50;
    public int energyUnlockLevel = VideoAdsConfig.UNLOCK_LEVEL;
    public int energyShowCountMax = 3;
    public int LevelWinUnlockLevel = VideoAdsConfig.UNLOCK_LEVEL;
    public int levelWinShowCountMax = 1;
    public float levelWinCoinsTimes = 2f;
    public int buildingSpeedUpUnlockLevel = VideoAdsConfig.UNLOCK_LEVEL;
    public int buildingSpeedUpCountMax = 4;
    public float buildingSpeedUpHours = 1f;

    public bool addFiveAdsOpen = true;//是否开启加5步观看

    /// <summary>
    /// Defaults to UNLOCK_LEVEL1 (114), while the other unlock levels default to UNLOCK_LEVEL (50);
    /// these defaults apply when the config omits the key.
    /// </summary>
    public int AddFiveUnlockLevel = VideoAdsConfig.UNLOCK_LEVEL1;//加5步解锁等级
    public const int UNLOCK_LEVEL = 50;

    public const int UNLOCK_LEVEL1 = 114;

    #region 静态信息
    private static List<VideoAdsConfig> confList = new List<VideoAdsConfig>();
    public static VideoAdsConfig Current
    {
        get
        {
            if (Singleton<GameManager>.Instance.User != null)
            {
                // The index must fall within confList, so Init has to have run; the list order
                // follows VideoAdsEnums.fileNames.
                return confList[Singleton<GameManager>.Instance.User.videoAdsModel.adsConfigIndex];
            }
            // The default instance is not cached; each call without a user builds a new one.
            return new VideoAdsConfig();
        }
    }

    public int unlockDaysSeconds {
        get {
            // The default of 7 days gives 604800 seconds.
            return unlockDays * 24 * 60 * 60;
        }
    }

    public int coldDownTimeSecs {
        get {
            // Fractional results are truncated to whole seconds; the default 20 hours gives 72000.
            return (int)(coldDownTimeHours * 60 * 60);
        }
    }

    public int buildingSpeedUpSecs {
        get {
            return (int)(buildingSpeedUpHours * 60 * 60);
        }
    }
    /// <summary>
    /// Each call appends another set of instances to confList.
    /// </summary>
    public static void Init()
    {
        foreach (var fileName in VideoAdsEnums.fileNames)
        {
            confList.Add(new VideoAdsConfig(Singleton<GameConfig>.Instance.GetConfig(fileName).dict));
        }
    }
    #endregion

    private VideoAdsConfig()
    { }

    private VideoAdsConfig(Dictionary<string, MTJSONObject> rawData)
    {
        if (rawData != null)
        {
            // More than one root object is only logged; the first enumerated one is used.
            if (rawData.Count != 1)
            {
                MTDebug.LogError("VideoAdsConfig::Init: Config should has only one object.");
            }
            var rootEnumerator = rawData.GetEnumerator();
            rootEnumerator.MoveNext();
            var conf = rootEnumerator.Current.Value.dict;
            // Every value sits under a "Value" sub-key. Entries read without a ContainsKey check,
            // such as this one, must be present in the config.
            unlockDays = conf["unlockDays"].GetInt("Value", 0);
            // Starting at int.MaxValue makes the first Mathf.Min take the task level. For example,
            // a task level of 60 with the others at their defaults of 50, 50, 50 and 114 gives 50.
            minUnlockLevel = int.MaxValue;
            if (conf.ContainsKey("taskUnlockLevel"))
            {
                taskUnlockLevel = conf["taskUnlockLevel"].GetInt("Value", 0);
            }
            minUnlockLevel = Mathf.Min(minUnlockLevel, taskUnlockLevel);
            if (conf.ContainsKey("energyUnlockLevel"))
            {
                energyUnlockLevel = conf["energyUnlockLevel"].GetInt("Value", 0);
            }
            minUnlockLevel = Mathf.Min(minUnlockLevel, energyUnlockLevel);
            if (conf.ContainsKey("LevelWinUnlockLevel"))
            {
                LevelWinUnlockLevel = conf["LevelWinUnlockLevel"].GetInt("Value", 0);
            }
            minUnlockLevel = Mathf.Min(minUnlockLevel, LevelWinUnlockLevel);
            if (conf.ContainsKey("buildingSpeedUpUnlockLevel"))
            {
                buildingSpeedUpUnlockLevel = conf["buildingSpeedUpUnlockLevel"].GetInt("Value", 0);
            }
            minUnlockLevel = Mathf.Min(minUnlockLevel, buildingSpeedUpUnlockLevel);

            if (conf.ContainsKey("AddFiveUnlockLevel"))
            {
                AddFiveUnlockLevel = conf["AddFiveUnlockLevel"].GetInt("Value", 0);
            }
            minUnlockLevel = Mathf.Min(minUnlockLevel, AddFiveUnlockLevel);

            // A missing "Value" sub-key falls back to false or 0 here, not to the field defaults.
            neadRecordPay = conf["neadRecordPay"].GetBool("Value", false);
            coldDownTimeHours = conf["coldDownTimeHours"].GetFloat("Value", 0);
            totalShowCountMax = conf["totalShowCountMax"].GetInt("Value", 0);
            taskShowCountMax = conf["taskShowCountMax"].GetInt("Value", 0);
            taskCoinsReward = conf["taskCoinsReward"].GetInt("Value", 0);
            energyShowCountMax = conf["energyShowCountMax"].GetInt("Value", 0);
            levelWinShowCountMax = conf["levelWinShowCountMax"].GetInt("Value", 0);
            buildingSpeedUpCountMax = conf["buildingSpeedUpCountMax"].GetInt("Value", 0);
            buildingSpeedUpHours = conf["buildingSpeedUpHours"].GetFloat("Value", 0);
            levelWinCoinsTimes = conf["levelWinCoinsTimes"].GetFloat("Value", 0);
            addFiveAdsOpen = conf["addFiveAdsOpen"].GetBool("Value", false);
        }
    }
}
