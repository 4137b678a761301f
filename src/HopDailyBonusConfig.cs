/*
 * Loads daily-bonus rewards from two config files, a fixed schedule and a repeating cycle, and
 * draws one weighted reward for a given day. Current only creates the instance, so Init must be
 * called before GetAwardAtDay. ReadData groups each file's entries into per-day lists by their
 * 1-based DayIndex. GetAwardAtDay picks the fixed or cycle list, refreshes which rewards are still
 * available to the user, and draws among the available ones by weight.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

public class HopDailyBonusConfig
{
  #region 0 单例
  private static HopDailyBonusConfig _instance;

	public System.Collections.Generic.List<HopDailyBonusConfigItem>[] fixedBonus;
	public System.Collections.Generic.List<HopDailyBonusConfigItem>[] cycleBonus;

  public HopDailyBonusConfig()
  {
  }

  public static HopDailyBonusConfig Current
  {
    get
    {
      if (_instance == null)
      {
        _instance = new HopDailyBonusConfig();
      }

      return _instance;
    }
  }
  #endregion

  public void Init()
  {
    string confFile = DailyBonusEnums.fileNames[0];
    string confFile2 = DailyBonusEnums.fileNames[1];

    fixedBonus = ReadData(confFile);
    cycleBonus = ReadData(confFile2);
  }

	/// <summary>
	/// Returns null after logging when the file is missing or empty. The array length is the
	/// largest DayIndex, and each day is stored at DayIndex - 1. For example, DayIndex values 1, 1
	/// and 3 give three lists: two items, none, and one.
	/// </summary>
	private List<HopDailyBonusConfigItem>[] ReadData(string confFile)
  {
		System.Collections.Generic.Dictionary<string, MTJSONObject> confJson = QuabeRex.Singleton<GameConfig>.Instance.
      GetConfig(confFile).dict;

    if (confJson != null)
    {
      if (confJson.Count != 1)
      {
        MTDebug.LogError("HopDailyBonusConfig::Init: Config should has only one object.");
      }

      // It should has and only has one item in the file.
      var enumerator = confJson.GetEnumerator();
		enumerator.MoveNext();

		// The json info of items in file.
		System.Collections.Generic.Dictionary<string, MTJSONObject> itemsJsonInfo = enumerator.Current.Value.dict;
      if (itemsJsonInfo.Count > 0)
      {
        int cnt = 0;
        HopDailyBonusConfigItem[] items = new HopDailyBonusConfigItem[itemsJsonInfo.Count];

        enumerator = itemsJsonInfo.GetEnumerator();
        int maxDayIndex = 0;
			    while (enumerator.MoveNext())
			    {
				    System.Collections.Generic.Dictionary<string, MTJSONObject> jsonInfo = enumerator.Current.Value.dict;
				    HopDailyBonusConfigItem config = new HopDailyBonusConfigItem(jsonInfo);
				    items[cnt] = config;

				    maxDayIndex = Mathf.Max(maxDayIndex, config.dayIndex);

				    cnt++;
			    }

			    List<HopDailyBonusConfigItem>[] confs = new List<HopDailyBonusConfigItem>[maxDayIndex];
			    for (int i = 0; i < maxDayIndex; i++)
			    {
				    confs[i] = new List<HopDailyBonusConfigItem>();
			    }

			    foreach (var item in items)
			    {
				    confs[item.dayIndex - 1].Add(item);
			    }

			    return confs;
      }
      else
      {
        MTDebug.LogError("HopDailyBonusConfig::Init: Config has no items.");
      }
    }
    else
    {
      MTDebug.LogError("HopDailyBonusConfig::Init: Config is null.");
    }

    return null;
  }

  /// <summary>
  /// dayIndex is 1-based. Days past the fixed schedule wrap through the cycle. For example, with 7
  /// fixed days and 5 cycle days, day 9 uses cycleBonus[(9 - 1) % 5], which is cycleBonus[3].
  /// </summary>
  public HopDailyBonusConfigItem GetAwardAtDay(int dayIndex)
  {
    List<HopDailyBonusConfigItem> confs = null;
    if (dayIndex <= fixedBonus.Length)
    {
      confs = fixedBonus[dayIndex - 1];
    }
    else
    {
      confs = cycleBonus[(dayIndex - 1) % cycleBonus.Length];
    }

    // This refresh has to come first, because weight reads the availability it computes. A reward
    // with nothing left to give has weight 0 and drops out of the draw.
    foreach (var conf in confs)
    {
      conf.RefreshAwailable();
    }

    int totalWeight = 0;

    foreach (var conf in confs)
    {
      totalWeight += conf.weight;
    }

    // The integer Range excludes its upper bound, so val runs from 1 to totalWeight. For example,
    // with weights 2, 0 and 3 and a val of 4, the first item is passed (val becomes 2), the
    // zero-weight item is skipped, and the third item is returned.
    int val = UnityEngine.Random.Range(1, totalWeight + 1);

    foreach (var conf in confs)
    {
      if (conf.weight > 0)
      {
        if (val <= conf.weight)
        {
          return conf;
        }
        else
        {
          val -= conf.weight;
        }
      }
    }

    // This is reached when every weight is 0. The draw then yields 1, but no positive weight
    // consumes it.
    return null;
  }
}

/// <summary>
/// One reward option for a day. DayIndex, Cutscene and Reward are required, and Weight is optional
/// with a default of 1. awailableItems stays null until RefreshAwailable runs, and until then the
/// option counts as unavailable.
/// </summary>
public class HopDailyBonusConfigItem
{
  private readonly List<SystemAwardItem> items;
  public List<SystemAwardItem> awailableItems;
  public readonly int dayIndex = -1;

  private readonly int _weight = 1;

  public HopDailyBonusConfigItem(System.Collections.Generic.Dictionary<string, MTJSONObject> v)
  {
    dayIndex = v["DayIndex"].i;
    if (v.ContainsKey("Weight"))
    {
      _weight = v["Weight"].i;
    }

    _cutsceneIds = new string[v["Cutscene"].count];
    for (int i = 0; i < v["Cutscene"].count; ++i)
    {
      _cutsceneIds[i] = v["Cutscene"].Get(i).s;
    }

    var jAwards = v["Reward"].list;
    items = new List<SystemAwardItem>();
    for (int i = 0; i < jAwards.Count; ++i)
    {
      items.Add(new SystemAwardItem(jAwards[i]));
    }
  }

  #region unseri info

  private string[] _cutsceneIds;

  #endregion

  public bool available
  {
    get { return awailableItems != null && awailableItems.Count > 0; }
  }

  public int weight
  {
    get
    {
      if (available)
      {
        return _weight;
      }
      return 0;
    }
  }

  /// <summary>
  /// Each read picks a random cutscene id, so two reads can differ. It returns an empty string when
  /// none are configured.
  /// </summary>
  public string CutsceneId
  {
    get
    {
      if (_cutsceneIds.Length > 0)
      {
        return _cutsceneIds[UnityEngine.Random.Range(0, _cutsceneIds.Length)];
      }
      return string.Empty;
    }
  }

  /// <summary>
  /// Each available item is written as its system id, a dot and its count, joined by commas. For
  /// example, two items give "X.5,Y.1", where X and Y are their ids.
  /// </summary>
  public string GetRewardString()
  {
    if (awailableItems == null ||
        awailableItems.Count == 0)
    {
      return string.Empty;
    }

    var ret = string.Empty;

    for (int i = 0; i < awailableItems.Count; ++i)
    {
      ret += UserModel.GetSystemId(awailableItems[i].type, awailableItems[i].subType)
        + "." + awailableItems[i].num;
      if (i != awailableItems.Count - 1)
      {
        ret += ",";
      }
    }

    return ret;
  }

  /// <summary>
  /// Rebuilds the list on every call. Skin rewards are kept only when their category is active for
  /// the user and the skin is not already owned. All other reward types are always kept.
  /// </summary>
  public void RefreshAwailable()
  {
    awailableItems = new List<SystemAwardItem>();

    var model = QuabeRex.Singleton<GameManager>.Instance.User;

    foreach (var systemAwardItem in items)
    {
      if (systemAwardItem.type == SysteItemType.Skin)
      {
        string skinCategory;
        int itemIndex;

        SkinItem.GetItemKeyByKey((string)systemAwardItem.subType, out skinCategory, out itemIndex);

        if (SkinConfig.Current.IsActive(skinCategory, model))
        {
          SkinStatus skinStatus = model.GetSkinStatus(skinCategory);
          if (!skinStatus.IsOwnSkin(itemIndex))
          {
            awailableItems.Add(systemAwardItem);
          }
        }
      }
      else
      {
        awailableItems.Add(systemAwardItem);
      }
    }
  }

}
