/*
 * Loads in-app purchase entries from the IAP config file into a lazily created singleton, which
 * needs an explicit Init call. Entries are keyed by their config name and identified by their
 * Google Play product id. Lookups scan the loaded list. A lookup by id falls back to SrDataConfig
 * when no loaded entry matches.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

[System.Serializable]
public class IAPItem
{
  public string iapKey;
  public string iapID;
  public int type;
  public float defaultPrice;
  public string icon;
  public string desKey;
  public List<SystemAwardItem> _awardItems = new List<SystemAwardItem>();
  /// <summary>
  /// The item whose key is the save-money activity's IAP key returns that activity's award list
  /// instead of the awards loaded from config.
  /// </summary>
  public List<SystemAwardItem> awardItems
  {
    get
    {
      if (iapKey == SaveMoneyActivityController.IAP_KEY)
        return SaveMoneyActivityController.AwardItems;

      return _awardItems;
    }
  }

  /// <summary>
  /// This appends to the existing list and does not clear it, so each call adds its awards on top
  /// of earlier ones.
  /// </summary>
  public void InitAwardItems(List<MTJSONObject> jAwards)
  {
    for (int i = 0; i < jAwards.Count; ++i)
    {
      _awardItems.Add(new SystemAwardItem(jAwards[i]));
    }
  }
}

public class IAPConfig
{
  #region Singleton

  private static IAPConfig _instance;
  private IAPConfig()
  {
  }
  public static IAPConfig Current
  {
    get
    {
      if (_instance == null)
      {
        _instance = new IAPConfig();
      }

      return _instance;
    }
  }
  #endregion

  public List<IAPItem> items;

  /// <summary>
  /// Returns the first item whose key compares equal, or null when none does.
  /// </summary>
  public IAPItem GetIAPItemByKey(string key)
  {
    foreach (var item in items)
    {
      if (item.iapKey.CompareTo(key) == 0)
      {
        return item;
      }
    }

    return null;
  }

  public IAPItem GetIAPItemByID(string id)
  {
    foreach (var item in items)
    {
      if (item.iapID.CompareTo(id) == 0)
      {
        return item;
      }
    }

    IAPItem srIAPItem = SrDataConfig.Instance.GetIap(id);
    if (srIAPItem != null)
    {
      return srIAPItem;
    }

    return null;
  }

  public string GetIAPIDByItem(IAPItem item)
  {
    if (item == null)
    {
      return null;
    }

    return item.iapID;
  }

  public void Init()
  {
    string confFile = IAPEnumsFileEnum.IAP.ToString();

		System.Collections.Generic.Dictionary<string, MTJSONObject> confJson = QuabeRex.Singleton<GameConfig>.
      Instance.GetConfig(confFile).dict;

    if (confJson != null)
    {
      if (confJson.Count != 1)
      {
        MTDebug.LogError("IAPConfig::Init: Config should has only one object.");
      }

      // It should has and only has one item in IAP.json.
      var enumerator = confJson.GetEnumerator();
      enumerator.MoveNext();

      // The json info of items in IAP.json.
			System.Collections.Generic.Dictionary<string, MTJSONObject> itemsJsonInfo = enumerator.Current.Value.dict;

      if (itemsJsonInfo.Count > 0)
      {
        string googleplayid = string.Empty;
        items = new List<IAPItem>(itemsJsonInfo.Count);

        enumerator = itemsJsonInfo.GetEnumerator();
        while (enumerator.MoveNext())
        {
						System.Collections.Generic.Dictionary<string, MTJSONObject> jsonInfo = enumerator.Current.
            Value.dict;

          googleplayid = jsonInfo["GooglePlayIapId"].s;
          if (string.IsNullOrEmpty(googleplayid))
          {
            // Entries with no Google Play id are skipped entirely, so they cannot be found by key
            // or by id.
            continue;
          }

          IAPItem item = new IAPItem();
          item.iapKey = enumerator.Current.Key;
          item.iapID = googleplayid;
          // The price is read as an integer from "value" and then stored as a float.
          item.defaultPrice = jsonInfo["value"].i;
          item.icon = jsonInfo["icon"].s;
          item.desKey = jsonInfo["desKey"].s;
          item.type = jsonInfo["type"].i;

          item.InitAwardItems(jsonInfo["awards"].list);
          items.Add(item);
        }
      }
      else
      {
        MTDebug.LogError("IAPConfig::Init: Config has no items.");
      }
    }
    else
    {
      MTDebug.LogError("IAPConfig::Init: Config is null");
    }
  }
}
