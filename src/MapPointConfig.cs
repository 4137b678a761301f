/*
 * Holds the per-point settings loaded from the MapPointConfig JSON and answers whether a point is
 * active, or a boss point, for the current user. Init parses each point entry into a MapPointItem,
 * storing task conditions as lists of task-id groups. It also binds OnUserTaskChanged so that the
 * cached answers are dropped whenever the user's tasks change. ItemIsActive and ItemIsBoss compute
 * their answer once per point and reuse it until then.
 */
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;


[System.Serializable]
public class MapPointItem
{
    public string id;

    public bool boss;
    public int type;
    public int order;
    /// <summary>
    /// One group of task ids per config entry; it is passed together with unactiveTasks to
    /// UserModel.IsActive, and Init logs an error when the two counts differ.
    /// </summary>
    public List<List<string>> activeTasks = new List<List<string>>();  
    public List<List<string>> unactiveTasks = new List<List<string>>();
    public List<string> bossStart = new List<string>();
    public List<string> bossEnd = new List<string>();
    public List<string> mutexPoints = new List<string>();

	/// <summary>
	/// A non-empty list makes MapPoint play a cutscene instead of actions.
	/// </summary>
	public List<string> CutsceneIds = new List<string>();
    public List<string> sActions = new List<string>();
	public List<string> mActions = new List<string>();
	/// <summary>
	/// Upper bound on the mActions played per run at a map point; with 0, only the sAction, if any,
	/// plays before the run stops.
	/// </summary>
	public int mMaxCount;

	public MapPointItem(string id_)
	{
		this.id = id_;
	}

    public string RandomCutsceneId
    {
        get
        {
            if (CutsceneIds == null || CutsceneIds.Count == 0)
            {
                return string.Empty;
            }
            // Random.Range with int bounds excludes the upper bound, so every index from 0 to
            // Count - 1 can be chosen.
            return CutsceneIds[UnityEngine.Random.Range(0, CutsceneIds.Count)];
        }
    }

	/// <summary>
	/// Calls RandomShuffle on the given list and returns index 0; null or empty input gives an
	/// empty string, which MapPoint treats as no action.
	/// </summary>
	public string GetRandomAction(List<string> actions)
	{
		if (actions == null || actions.Count == 0)
		{
			return string.Empty;
		}
		actions.RandomShuffle();
		return actions[0];
	}

    public override string ToString()
    {
        string cutscenes = string.Empty;
        for (int i = 0; i < CutsceneIds.Count; i++)
        {
			cutscenes += CutsceneIds[i] + "|";
        }
        return string.Format("[MapPointItem] ToString id = {0}, moveId = {1}, cutsceneId = {2}, order = {3}, mMaxCount = {4}, "
                             + "activeTasks = {5}, unactiveTasks = {6}", id, mutexPoints.Count, cutscenes, order, mMaxCount, activeTasks, unactiveTasks);
	}
}


public class MapPointConfig
{
	/// <summary>
	/// Created on first access to Current and shared afterwards.
	/// </summary>
	static MapPointConfig _instance;

	private MapPointConfig()
	{
	}

	public static MapPointConfig Current
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MapPointConfig();
			}
			return _instance;
		}
	}

	Dictionary<string, MapPointItem> _items = new Dictionary<string, MapPointItem>();
    /// <summary>
    /// Per-point caches of the ItemIsActive and ItemIsBoss results; Init and OnUserTaskChanged
    /// clear them.
    /// </summary>
    Dictionary<string, bool> _itemsIsActive = new Dictionary<string, bool>();
    Dictionary<string, bool> _itemsIsBoss = new Dictionary<string, bool>();

	public MapPointItem GetItem(string key)
	{
		if (_items.ContainsKey(key))
		{
			return _items[key];
		}
		MTDebug.LogError("[MapPointConfig] GetItem not found key = " + key);
		return null;
	}

    public bool ItemIsActive(string key, UserModel user)
    {
        bool isActive = false;
        MapPointItem item = null;
        // An unknown key gives false and caches nothing.
        if (_items.TryGetValue(key, out item))
        {
            if (!_itemsIsActive.TryGetValue(key, out isActive))
            {
                isActive = user.IsActive(item.activeTasks, item.unactiveTasks);
                _itemsIsActive.Add(key, isActive);
            }
        }
        return isActive;
    }

    public bool ItemIsBoss(string key, UserModel user)
    {
        bool isBoss = false;
        MapPointItem item = null;
        if (_items.TryGetValue(key, out item))
        {
			if (!_itemsIsBoss.TryGetValue(key, out isBoss))
			{
                // A point with no bossStart tasks is never a boss; otherwise bossStart and bossEnd
                // go to UserModel.IsActive.
                isBoss = item.bossStart.Count > 0 && user.IsActive(item.bossStart, item.bossEnd);
                _itemsIsBoss.Add(key, isBoss);
			}
        }
		return isBoss;
    }

    void OnUserTaskChanged(object value)
    {
        _itemsIsActive.Clear();
        _itemsIsBoss.Clear();
    }

	public void Init()
	{
        _items.Clear();
        _itemsIsActive.Clear();
        _itemsIsBoss.Clear();
        // The handler is unbound while the tables are rebuilt and bound again at the end, after
        // the new items are in place.
        ModelBinder.UnbindProp(ModelPropKey.UserTask.ToString(), OnUserTaskChanged);

		Dictionary<string, MTJSONObject> jsonObj_complete = null;
		string configName = "MapPointConfig";
		jsonObj_complete = GameConfig.GetConfigCompeleteScene(configName);

		if (null != jsonObj_complete)
		{
			// Only the first top-level entry is read; a count other than one is logged but not
			// rejected. That entry's dict maps point ids to their settings.
			if (jsonObj_complete.Count != 1)
			{
				MTDebug.LogError("[MapPointConfig] Init Config should has only one object.");
			}
			var enumer = jsonObj_complete.GetEnumerator();
			enumer.MoveNext();
			Dictionary<string, MTJSONObject> map_Point = enumer.Current.Value.dict;
			if (map_Point.Count > 0)
			{
				enumer = map_Point.GetEnumerator();
				string key;
				MTJSONObject jsonItem;
				while (enumer.MoveNext())
				{
					key = enumer.Current.Key;
					jsonItem = enumer.Current.Value;
					MapPointItem item = new MapPointItem(key);
					for (int i = 0; i < jsonItem["active"].count; i++)
					{
						// A list entry becomes one group, and a single string becomes a
						// one-element group: "active": [["t1","t2"],"t3"] gives
						// [["t1","t2"],["t3"]].
						if (jsonItem["active"].Get(i).isList)
						{
							var tasks = new List<string>();
							foreach (var task in jsonItem["active"].Get(i).list)
							{
								tasks.Add(task.s);
							}
							item.activeTasks.Add(tasks);
						}
						else
						{
							var tasks = new List<string>();
							tasks.Add(jsonItem["active"].Get(i).s);
							item.activeTasks.Add(tasks);
						}
					}
					for (int i = 0; i < jsonItem["unactive"].count; i++)
					{
						if (jsonItem["unactive"].Get(i).isList)
						{
							var tasks = new List<string>();
							foreach (var task in jsonItem["unactive"].Get(i).list)
							{
								tasks.Add(task.s);
							}
							item.unactiveTasks.Add(tasks);
						}
						else
						{
							var tasks = new List<string>();
							tasks.Add(jsonItem["unactive"].Get(i).s);
							item.unactiveTasks.Add(tasks);
						}
					}
                    item.order = jsonItem.GetInt("order", 0);
                    item.boss = jsonItem.GetBool("boss", false);
                    item.type = jsonItem.GetInt("type", 0);

                    for (int i = 0; i < jsonItem["mutexPoints"].count; i++)
					{
                        item.mutexPoints.Add(jsonItem["mutexPoints"].Get(i).s);
					}
                    for (int i = 0; i < jsonItem["bossStart"].count; i++)
                    {
                        item.bossStart.Add(jsonItem["bossStart"].Get(i).s);
                    }
                    for (int i = 0; i < jsonItem["bossEnd"].count; i++)
                    {
                        item.bossEnd.Add(jsonItem["bossEnd"].Get(i).s);
                    }
                    for (int i = 0; i < jsonItem["cutscene"].count; i++)
                    {
                        item.CutsceneIds.Add(jsonItem["cutscene"].Get(i).s);
                    }
					for (int i = 0; i < jsonItem["sAction"].count; i++)
					{
                        item.sActions.Add(jsonItem["sAction"].Get(i).s);
					}
					for (int i = 0; i < jsonItem["mActions"].count; i++)
					{
						item.mActions.Add(jsonItem["mActions"].Get(i).s);
					}
                    item.mMaxCount = jsonItem.GetInt("mMaxCount", 0);

                    // A mismatch is only logged; the item is still added.
                    if (item.activeTasks.Count != item.unactiveTasks.Count)
                    {
						MTDebug.LogError("[MapPointConfig] Init item.activeTasks.Count != item.unactiveTasks.Count. item = " + item.ToString());
                    }

                    _items.Add(key, item);
				}
			}
			else
			{
				MTDebug.LogError("[MapPointConfig] Init Config has no items.");
			}
		}
		else
		{
			MTDebug.LogError("[MapPointConfig] Init Config is null");
		}
        ModelBinder.BindProp(ModelPropKey.UserTask.ToString(), OnUserTaskChanged);
	}

	public void DebugInfo()
	{
		var itr = _items.GetEnumerator();
		while (itr.MoveNext())
		{
		}
	}
}
