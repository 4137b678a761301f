/*
 * Loads the gift list from the GiftList config file into a lazily created singleton, which runs
 * Init on first access to Current. The file's single top-level object holds one entry per gift,
 * each giving an index, a star value and an awards list. The entry keyed "default" becomes the
 * fallback item. All other entries go into a list sorted by their index field, which GetItem reads
 * by position.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

public class GiftListItem
{
  public int index;
  public int star;
  public List<SystemAwardItem> awardItems = new List<SystemAwardItem>();
}

public class GiftListConfig
{
  #region Singleton

  private static GiftListConfig _instance;

  private GiftListConfig() { }


  public static GiftListConfig Current
  {
    get
    {
      if (_instance == null)
      {
        _instance = new GiftListConfig();
        _instance.Init();
      }

      return _instance;
    }
  }
  #endregion

  List<GiftListItem> _items = new List<GiftListItem>();


  private GiftListItem _defaultItem = null;

  /// <summary>
  /// Looks up by position in the sorted list, not by matching the index field. Any position outside
  /// 0..Count-1 returns the default item, which is null when the file has no "default" entry.
  /// </summary>
  public GiftListItem GetItem(int index)
  {
    if (index >= 0 &&
        index < _items.Count)
    {
      return _items[index];
    }
    return _defaultItem;
  }

  public void Init()
  {
    // Clearing first lets Init be called again to reload without appending duplicate items.
    _items.Clear();

    string confFile = GiftListEnumsFileEnum.GiftList.ToString();
		System.Collections.Generic.Dictionary<string, MTJSONObject> confJson = QuabeRex.Singleton<GameConfig>.Instance.
      GetConfig(confFile).dict;


    if (confJson != null)
    {
      if (confJson.Count != 1)
      {
        MTDebug.LogError("[GiftListConfig] Init ObjectConfig should has only one object.");
      }

      // It should has and only has one item in file.
      var enumerator = confJson.GetEnumerator();
      enumerator.MoveNext();

      // The json info of items in file.
			System.Collections.Generic.Dictionary<string, MTJSONObject> itemsJsonInfo = enumerator.Current.Value.dict;

      if (itemsJsonInfo.Count > 0)
      {
        // The outer enumerator is reused here for the inner dictionary, since both enumerate the
        // same dictionary type.
        enumerator = itemsJsonInfo.GetEnumerator();

        while (enumerator.MoveNext())
        {
          MTJSONObject jsonObj = enumerator.Current.Value;

          GiftListItem item   = new GiftListItem();
          item.index          = jsonObj.GetInt("index", 0);
          item.star           = jsonObj.GetInt("star", 0);

          List<MTJSONObject> awards = jsonObj["awards"].list;

          for (int i = 0; i < awards.Count; ++i)
          {
            item.awardItems.Add(new SystemAwardItem(awards[i]));
          }

          if (enumerator.Current.Key == "default")
          {
            _defaultItem = item;
          }
          else
          {
            _items.Add(item);
          }
        }

        // sort by index
        _items.Sort((x, y) => x.index.CompareTo(y.index));
      }
      else
      {
        MTDebug.LogError("[GiftListConfig] Init ObjectConfig has no items.");
      }
    }
    else
    {
      MTDebug.LogError("[GiftListConfig] Init ObjectConfig is null");
    }
  }

  public void DebugInfo()
  {
    for (int i = 0; i < _items.Count; ++i)
    {
    }
  }
}
