/*
 * Loads global tuning values from the common config into static fields that the rest of the game
 * reads directly. The singleton Instance exists only to run Init. Init walks one top-level object
 * whose entries each carry their data under the key value, and passes each entry to
 * InitCommonValue. That method matches the entry name against CommonConfEnum member names and
 * parses the value as an int, a string or an int list. Unrecognized names are ignored, and absent
 * ones keep the field's initializer. GetBuildTimeCost depends on the two build-time lists that
 * Init loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;
using System.Linq;

public class CommonConfig
{
    private static CommonConfig _instance = null;
    private Dictionary<string, MTJSONObject> _data = null;

    #region 数值配置
    /// <summary>
    /// Static fields are shared by every caller and keep their values across repeated Init calls
    /// unless a config entry overwrites them.
    /// </summary>
    public static int initCash = 0;
    public static int initStar = 0;
    public static int diamondPriceOfFullEnergy = 0;
    public static HashSet<int> facebookConnectBoxAutoLevels;
    public static List<int> mapAutoBoxesOrder;
    public static float cameraWaitTime = 0.0f;

    public static int dailyBonuesEnableLevel = 0;
    public static int dailyBonusTimeFirstDayMinutes = 0;
    public static int dailybonusTimeIntervalMinutes = 0;
    public static List<int> buildTimeLength;
    public static List<int> buildTimeCost;

    public static string GameVersion;
    public static int levelEndBonusGold;
    /// <summary>
    /// 促销推送关卡
    /// </summary>
    public static int FirstPromotionComeOutLevel;
    /// <summary>
    /// 促销推送间隔
    /// </summary>
    public static int FirstPromotionComeOutDay;
    /// <summary>
    /// 促销推送奖励
    /// </summary>
    public static int FirstPromotionComeOutCoins;
    /// <summary>
    /// 其他促销推送关卡
    /// </summary>
    public static int OtherPromotionComeOutLevel;
    /// <summary>
    /// 其他促销推送间隔
    /// </summary>
    public static int OtherPromotionComeOutDay;
    /// <summary>
    /// 其他促销推送奖励
    /// </summary>
    public static int OtherPromotionComeOutCoins;


    public static int energyMax = 5;
    public static int recoverInterval = 1800;
    public static int facebookConnectBoxDiamondAward = 90;
    public static int facebookConnectBoxAutoInterval = 7200;
    public static int facebookConnectBoxAutoShowLevelLimit = -1;
    public static int VisitingGeneratedRandomNameCount = 10;
    public static int VisitingGeneratedRandomLockSkinMaxCount = 2;
    public static List<int> VideoAdsNewPlayerGroups;
    public static string SRVersion;
    #endregion

    private CommonConfig() { }

    public static CommonConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CommonConfig();
            }
            return _instance;
        }
    }

    // 初始化
    public void Init()
    {
        string confName = CommonConfEnumsFileEnum.CommonConf.ToString();
        var confData = GameConfig.Instance.GetConfig(confName).dict;
        if (confData != null)
        {
            // Extra top-level entries are only logged; the first entry the enumerator yields is
            // used.
            if (confData.Count != 1)
            {
                MTDebug.LogError("CommonConfig::Init: Config should has only one object.");
            }
            var iter = confData.GetEnumerator();
            iter.MoveNext();
            _data = iter.Current.Value.dict;
            iter = _data.GetEnumerator();
            while (iter.MoveNext())
            {
                var k = iter.Current.Key;
                var v = iter.Current.Value.dict;
                // Each entry must be a dictionary containing a value key, or the indexer throws.
                InitCommonValue(k, v["value"]);
            }
        }
        else
        {
            MTDebug.LogError("CommonConfig::Init: Config is null.");
        }
    }

    // 初始化Common
    private void InitCommonValue(string keystr, MTJSONObject jsObj)
    {
        // Names are compared with string equality against enum member names, so a config entry
        // name must match exactly, including case.
        if (keystr == CommonConfEnum.diamondPriceOfFullEnergy.ToString())
        {
            diamondPriceOfFullEnergy = jsObj.i;
        }
        else if (keystr == CommonConfEnum.initCash.ToString())
        {
            initCash = jsObj.i;
        } 
        else if (keystr == CommonConfEnum.energyMax.ToString())
        {
            energyMax = jsObj.i;
        } 
        else if (keystr == CommonConfEnum.recoverInterval.ToString())
        {
            recoverInterval = jsObj.i;
        } 
        else if (keystr == CommonConfEnum.facebookConnectBoxDiamondAward.ToString())
        {
            facebookConnectBoxDiamondAward = jsObj.i;
        }
        else if (keystr == CommonConfEnum.facebookConnectBoxAutoInterval.ToString())
        {
            facebookConnectBoxAutoInterval = jsObj.i;
        }
        else if (keystr == CommonConfEnum.facebookConnectBoxAutoLevel.ToString())
        {
            // Builds the set of levels and keeps the smallest in
            // facebookConnectBoxAutoShowLevelLimit, where -1 means no level has been seen yet. For
            // example, [12, 5, 30] gives a limit of 5, and an empty list leaves -1.
            var list = jsObj.list;
            facebookConnectBoxAutoLevels = new HashSet<int>();
            facebookConnectBoxAutoShowLevelLimit = -1;
            for (int i = 0; i < list.Count; i++)
            {
                int autoLevel = list[i].i;
                facebookConnectBoxAutoLevels.Add(autoLevel);
                if (facebookConnectBoxAutoShowLevelLimit == -1)
                {
                    facebookConnectBoxAutoShowLevelLimit = autoLevel;
                }
                else
                {
                    facebookConnectBoxAutoShowLevelLimit = Mathf.Min(facebookConnectBoxAutoShowLevelLimit, autoLevel);
                }
            }
        }
        else if (keystr == CommonConfEnum.mapAutoBoxesOrder.ToString())
        {
            var list = jsObj.list;
            mapAutoBoxesOrder = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                mapAutoBoxesOrder.Add(list[i].i);
            }
        }
        else if (keystr == CommonConfEnum.cameraWaitTime.ToString())
        {
            // The stored integer is scaled by 0.001, so 1500 becomes 1.5f.
            cameraWaitTime = jsObj.i * 0.001f;
        }
        else if (keystr == CommonConfEnum.dailyBonuesEnableLevel.ToString())
        {
            dailyBonuesEnableLevel = jsObj.i;
        }
        else if (keystr == CommonConfEnum.dailyBonusTimeFirstDayMinutes.ToString())
        {
            dailyBonusTimeFirstDayMinutes = jsObj.i;
        }
        else if (keystr == CommonConfEnum.dailybonusTimeIntervalMinutes.ToString())
        {
            dailybonusTimeIntervalMinutes = jsObj.i;
        }
        else if (keystr == CommonConfEnum.buildTimeCost.ToString())
        {
            // buildTimeCost and buildTimeLength are parallel lists, paired by index in
            // GetBuildTimeCost.
            var list = jsObj.list;
            buildTimeCost = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                buildTimeCost.Add(list[i].i);
            }
        }
        else if (keystr == CommonConfEnum.buildTimeLength.ToString())
        {
            var list = jsObj.list;            
            buildTimeLength = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                buildTimeLength.Add(list[i].i);
            }
        }
        else if (keystr == CommonConfEnum.GooglePlay.ToString())
        {
            GameVersion = jsObj.s;
        }
        else if (keystr == CommonConfEnum.levelEndBonusGold.ToString())
        {
            levelEndBonusGold = jsObj.i;
        }
        else if (keystr == CommonConfEnum.VisitingGeneratedRandomNameCount.ToString())
        {
            VisitingGeneratedRandomNameCount = jsObj.i;
        }
        else if (keystr == CommonConfEnum.VisitingGeneratedRandomLockSkinMaxCount.ToString())
        {
            VisitingGeneratedRandomLockSkinMaxCount = jsObj.i;
        }
        else if (keystr == CommonConfEnum.FirstPromotionComeOutLevel.ToString())
        {
            FirstPromotionComeOutLevel = jsObj.i;
        }
        else if (keystr == CommonConfEnum.FirstPromotionComeOutDay.ToString())
        {
            FirstPromotionComeOutDay = jsObj.i;
        }
        else if (keystr == CommonConfEnum.FirstPromotionComeOutCoins.ToString())
        {
            FirstPromotionComeOutCoins = jsObj.i;
        }
        else if (keystr == CommonConfEnum.OtherPromotionComeOutLevel.ToString())
        {
            OtherPromotionComeOutLevel = jsObj.i;
        }
        else if (keystr == CommonConfEnum.OtherPromotionComeOutDay.ToString())
        {
            OtherPromotionComeOutDay = jsObj.i;
        }
        else if (keystr == CommonConfEnum.OtherPromotionComeOutCoins.ToString())
        {
            OtherPromotionComeOutCoins = jsObj.i;
        }
        else if (keystr == CommonConfEnum.SRVersion_GooglePlay.ToString())
        {
            SRVersion = jsObj.s;
        }
        else if (keystr == CommonConfEnum.VideoAdsNewPlayerGroups.ToString())
        {
            var list = jsObj.list;
            VideoAdsNewPlayerGroups = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                VideoAdsNewPlayerGroups.Add(list[i].i);
            }

        }
    }

    /// <summary>
    /// Returns the cost paired with the first buildTimeLength entry greater than leftTime, or the
    /// cost at the last length index when no entry is greater; zero or negative time costs 0. With
    /// lengths [60, 3600] and costs [1, 5], 30 gives 1, 100 gives 5, and 5000 also gives 5. Both
    /// lists must be loaded, buildTimeLength must be non-empty, and buildTimeCost must be at least
    /// as long.
    /// </summary>
    public static int GetBuildTimeCost(long leftTime)
    {
        if (leftTime <= 0)
        {
            return 0;
        }

        for (int i = 0; i < buildTimeLength.Count; i++)
        {
            if (leftTime < buildTimeLength[i])
            {
                return buildTimeCost[i];
            }
        }

        return buildTimeCost[buildTimeLength.Count - 1];        
    }
}
