/*
 * MapObjectItem holds one map object's config: its task lists, area, skin and click settings. From
 * the user's task progress it derives whether the object is active or shown and which skin index
 * to use, and it builds prefab paths per skin index. MapObjectConfig is a lazily created singleton
 * that Init fills from the "ObjectConfig" data, keyed by object id. It also adjusts special
 * activation counts, raising an event for listeners, and builds object pool entries.
 */
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;

[Serializable]
public class MapObjectItem
{
    public string id;
    public bool special;				// 收集后才能显示到地图上的建筑，在isactive的基础上需要检查totalSpecialActiveCount
    /// <summary>
    /// Changed only through MapObjectConfig's Add and Remove methods. Special items need a value of
    /// at least 1.
    /// </summary>
    public int specialActiveCount;
    public string areaId;               // 用作家具显示临时自动隐藏被遮挡家具。判断是几区的家具需要解锁几区。
    public string skinId;
    public string clickAnim;            // 点击播放动画
    public string clickPointId;         // 用作配置对话框位置的逻辑存储代码
    public string clickSound;           // 点击音效
    public string skinAnim;             // 皮肤是特效

	public bool isNoumenonObj;			// 是实体对象，没有实体对象遮挡了场景对象，场景对象要自动隐藏
    /// <summary>
    /// Order matters, because Skin counts only the leading finished tasks.
    /// </summary>
    public List<string> activeTasks = new List<string>();
    public List<string> showTasks = new List<string>();
    public List<string> hideTasks = new List<string>();

    public MapObjectItem(string id_)
    {
        id = id_;
    }

    /// <summary>
    /// True when every active task is Finish. An empty list is active unless the item is special
    /// with a count below 1.
    /// </summary>
    public bool IsActive(UserModel user)
    {
        if (special && specialActiveCount < 1) {
            return false;
        }
        for(int i = 0; i < activeTasks.Count; ++i)
        {
            if(user.GetTaskInfo(activeTasks[i]).Status != TaskStatus.Finish) {
                return false;
            }
        }
        return true;
    }

    public bool IsShow(UserModel user)
    {
        if (special && specialActiveCount < 1) {
            return false;
        }
        return user.IsActive(showTasks, hideTasks);
    }

    /// <summary>
    /// Starts at minus the task count and adds one for each leading task that is finished or has an
    /// empty name, stopping at the first unfinished one. Example: with three tasks where the first
    /// two are done, the result is -3 + 2 = -1. Only 0 reaches the skinId check, which gives 0 for
    /// an empty skinId and otherwise the user's CurrSkin for that skinId.
    /// </summary>
    public int Skin(UserModel user)
    {
        int index = -activeTasks.Count;
        // A null user gets minus the task count, as if no tasks were done.
        if (user == null)
            return index;

        for (int i = 0; i < activeTasks.Count; ++i)
        {
            if (activeTasks[i].Length == 0 || user.GetTaskInfo(activeTasks[i]).Status == TaskStatus.Finish)
            {
                ++index;
            } else {
                break;
            }
        }

        if (index == 0) {
            if (string.IsNullOrEmpty(skinId)) {
                index = 0; 
            } else {
                index = user.GetSkinStatus(skinId).CurrSkin;
            }
        } 

        return index;
    }

    /// <summary>
    /// Caches per skin index. The low-memory check runs only on the first request for each index,
    /// and later calls return the cached path.
    /// </summary>
    private Dictionary<int, string> _skinPath = new Dictionary<int, string>();
    private Dictionary<int, string> _skinSpinePath = new Dictionary<int, string>();

    public string CharactorSkinPath(int skinIndex) {
        string spinePrefab = null;
        if(GameConfig.IsLowMemoryDevice())
        {
            spinePrefab = string.Format("Assets/Art/AbResources/HopEnv/CharactorSkins/{0}_{1}.prefab", id, skinIndex);
        }else{
            spinePrefab = string.Format("Assets/Art/AbResources/HopEnv/CharactorSkins/{0}_{1}.prefab", id, skinIndex);
        }
        return spinePrefab;
    }

    /// <summary>
    /// Example: for id "Bench" and index 2, the path ends in ".../Areas/&lt;area resource
    /// name&gt;/Bench_2.prefab", or in "Areas_s" on low-memory devices. It requires areaId to be a
    /// key in AreaConfig's itemDic.
    /// </summary>
    public string SkinPath(int index_) {
        if (!_skinPath.ContainsKey(index_)) {
			if(GameConfig.IsLowMemoryDevice()){
				_skinPath.Add(index_, string.Format("Assets/Art/AbResources/HopEnv/Areas_s/{0}/{1}_{2}.prefab", AreaConfig.Current.itemDic[areaId].UnlockResourceName(), id, index_));
			}else{
            	_skinPath.Add(index_, string.Format("Assets/Art/AbResources/HopEnv/Areas/{0}/{1}_{2}.prefab", AreaConfig.Current.itemDic[areaId].UnlockResourceName(), id, index_));
			}
        }
        return _skinPath[index_];
    }


    /// <summary>
    /// Uses the same cache rule as SkinPath, with a "_spine" suffix before ".prefab".
    /// </summary>
    public string SkinSpinePath(int index_) {
        if (!_skinSpinePath.ContainsKey(index_)) {
			if(GameConfig.IsLowMemoryDevice()){
            	_skinSpinePath.Add(index_, string.Format("Assets/Art/AbResources/HopEnv/Areas_s/{0}/{1}_{2}_spine.prefab", AreaConfig.Current.itemDic[areaId].UnlockResourceName(), id, index_));
			}else{
            	_skinSpinePath.Add(index_, string.Format("Assets/Art/AbResources/HopEnv/Areas/{0}/{1}_{2}_spine.prefab", AreaConfig.Current.itemDic[areaId].UnlockResourceName(), id, index_));
			}
        }
        return _skinSpinePath[index_];
    }


    public override string ToString() {
        return string.Format("[MapObjectItem] ToString id = {0}, activeTask = {1}, clickSound = {2}, clickAnim = {3}, clickPointId = {4}, clickPointId = {5}, skinAnim = {6}, areaId = {7}, special = {8}, specialActiveCount = {9}"
            , id, activeTasks.Count, clickSound, clickAnim, clickPointId, skinId, skinAnim, areaId, special, specialActiveCount
        );
    }
        
}

public class MapObjectConfig
{
	/// <summary>
	/// Raised after each Add or Remove call. The payload holds the keys that matched items.
	/// </summary>
	public static string ITEMS_SPECIAL_ACTIVCE_COUNT_CHANGE = "MapObjectConfigSpecialActiveCountItemsChange";

    private static MapObjectConfig _instance;
    private Dictionary<string, MapObjectItem> _items = new Dictionary<string, MapObjectItem>();

    private MapObjectConfig() { }
    public static MapObjectConfig Current
    {
        get
        {
            if (_instance == null)
                _instance = new MapObjectConfig();
            return _instance;
        }
    }

	/// <summary>
	/// Reused across calls and cleared at the start of each one, so listeners get the same set
	/// instance, whose contents change on the next call.
	/// </summary>
	private HashSet<string> _temHashSet = new HashSet<string>();
	// 收集后才能显示到地图上的建筑，在isactive的基础上需要检查totalSpecialActiveCount
	public void AddItemsSpecialActiveCount(string[] itemKeys) {
		_temHashSet.Clear();
		foreach (var itemKey in itemKeys) {
			MapObjectItem item = GetItem(itemKey);
			if (item != null) {
				_temHashSet.Add(itemKey);
				item.specialActiveCount += 1;
			}
		}

		EventManager.ExecuteEvent<HashSet<string>>(ITEMS_SPECIAL_ACTIVCE_COUNT_CHANGE, _temHashSet);
	}

	public void RemoveItemsSpecialActiveCount(string[] itemKeys) {
		_temHashSet.Clear();
		foreach (var itemKey in itemKeys) {
			MapObjectItem item = GetItem(itemKey);
			if (item != null) {
				_temHashSet.Add(itemKey);
				// Counts below 1 make special items report inactive and not shown.
				item.specialActiveCount -= 1;
			}
		}

		EventManager.ExecuteEvent<HashSet<string>>(ITEMS_SPECIAL_ACTIVCE_COUNT_CHANGE, _temHashSet);
	}

    /// <summary>
    /// Creates one pool entry for each item that has an areaId, using the prefab path for that
    /// item's current skin index for the game's user.
    /// </summary>
    public List<GameObjectPoolManager.PoolObjConfig> GetObjectPoolObjConfigs()
    {
		UserModel user = QuabeRex.Singleton<GameManager>.Instance.User;

        List<GameObjectPoolManager.PoolObjConfig> configs = new List<GameObjectPoolManager.PoolObjConfig>();
        foreach (var item in _items)
        {
            if (!string.IsNullOrEmpty(item.Value.areaId)) {
                GameObjectPoolManager.PoolObjConfig config = new GameObjectPoolManager.PoolObjConfig();
                config.path = item.Value.SkinPath(item.Value.Skin(user));
                config.countConfig = 1;
                config.countReal = 1;
                config.resource = PoolObjectResource.AssetsBundle;
                configs.Add(config);
            }
        }
        return configs;
    }

    



    public Dictionary<string, MapObjectItem>.KeyCollection GetItemKeys() {
        return _items.Keys;
    }
	/// <summary>
	/// Returns null for unknown keys instead of throwing.
	/// </summary>
	public MapObjectItem GetItem(string key) {
		if (_items.ContainsKey(key)) {
			return _items[key];
		}
		return null;
	}

    /// <summary>
    /// Clears and rebuilds all items. Only the first top-level entry is read, and an error is
    /// logged if there is not exactly one.
    /// </summary>
    public void Init()
    {
        _items.Clear();

        string path = "ObjectConfig";
        Dictionary<string, MTJSONObject> configs = null;
		configs = GameConfig.GetConfigCompeleteScene(path);
        if (configs != null)
        {
            if (configs.Count != 1) {
                MTDebug.LogError("[MapObjectConfig] Init ObjectConfig should has only one object.");
            }

            var e = configs.GetEnumerator();
            e.MoveNext();

            Dictionary<string, MTJSONObject> objConfigs = e.Current.Value.dict;
            if (objConfigs.Count > 0) {
                e = objConfigs.GetEnumerator();
                while (e.MoveNext()) {
                    string key = e.Current.Key;
                    MTJSONObject value = e.Current.Value;
                    MapObjectItem item = new MapObjectItem(key);


					// Each "active", "show" and "hide" array entry is read as a string task id.
					// "noumenonObj" counts as true only when it equals 1.
					item.special = value.GetBool("special", false);

                    for (int i = 0; i < value["active"].count; ++i)
                        item.activeTasks.Add(value["active"].Get(i).s);

                    for (int i = 0; i < value["show"].count; ++i)
                        item.showTasks.Add(value["show"].Get(i).s);

                    for (int i = 0; i < value["hide"].count; ++i)
                        item.hideTasks.Add(value["hide"].Get(i).s);

                    item.areaId = value.GetString("areaId", string.Empty);
                    item.skinId = value.GetString("skinId", string.Empty);
                    item.clickAnim = value.GetString("clickAnim", string.Empty);
                    item.clickPointId = value.GetString("clickPoint", string.Empty);
                    item.clickSound = value.GetString("clickSound", string.Empty);
                    item.skinAnim = value.GetString("skinAnim", string.Empty);
					item.isNoumenonObj = value.GetInt("noumenonObj", 0) == 1;



                    // A count mismatch is logged, but the item is still added.
                    if (item.showTasks.Count != item.hideTasks.Count) {
                        MTDebug.LogError("[MapObjectConfig] Init item.showTasks.Count != item.hideTasks.Count. item = " + item.ToString());
                    }

                    _items.Add(key, item);
                }
            } else {
                MTDebug.LogError("[MapObjectConfig] Init ObjectConfig has no items.");
            }
        }
        else
        {
            MTDebug.LogError("[MapObjectConfig] Init ObjectConfig is null");
        }
    }


    public void DebugInfo()
    {
        var e = _items.GetEnumerator();
        while (e.MoveNext()) {
        }
    }
}
