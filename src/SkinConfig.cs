/*
 * Loads skins and skin groups from scene configs. SkinItem is one variant of a skin, identified by
 * id and index, with its price, unlock rule, icons and cutscenes. SkinGroupItem lists a group's
 * skin ids and works out in advance every set of GROUP_INIT_COUNT indices that contains no
 * mutually exclusive pair; RandomIndexGroups then picks one of these sets. SkinConfig.Init fills
 * the group tables from "SkinGroupConfig" first and the skins from "SkinConfig" second, and
 * lookups work by id, by id and index, or by an "id_index" key.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;


[System.Serializable]
public class SkinItem
{
    public string id;
    public int index;
    public int unlockByVisit; //1:可以  其他:不可以
    public bool initFree;
    public int coinCost;
    public string icon;
    
    public string[] cutsceneIds;

    //搬家按钮
    public string location;

    //遮挡box的图片
    public string editorIcon;

    /// <summary>
    /// Map object ids checked by SkinConfig.IsActive; every one must be active for the user.
    /// </summary>
    public List<string> objs = new List<string>();

    public SkinItem(string id_, int index_)
    {
        id = id_;
        index = index_;
    }

    public string Name
    {
        get
        {
            // Example: id "sofa" and index 2 give the language key "skin.name.sofa_2".
            return LangConfig.Current.GetLangByKey("skin.name." + GetKey());
        }
    }

    public string CutsceneId
    {
        get
        {
            // Picks at random on every read, so two reads can return different cutscenes; with no
            // cutscenes it returns an empty string.
            if (cutsceneIds.Length > 0)
            {
                return cutsceneIds[Random.Range(0, cutsceneIds.Length)];
            }
            return string.Empty;
        }
    }

    public bool CanUnlockByVisit()
    {
        return unlockByVisit == 1;
    }

    public string GetKey()
    {
        // Builds the "id_index" key that GetIdAndIndex splits.
        return string.Format("{0}_{1}", id, index);
    }

    public static void GetIdAndIndex(string key, out string id, out int index)
    {
        // Example: "sofa_2" gives ("sofa", 2). An id that contains '_' produces more than two
        // parts and gives ("", 0). A non-numeric index makes int.Parse throw.
        string[] data = key.Split('_');

        if(data.Length != 2)
        {
            id = "";
            index = 0;
            return;
        }

        id = data[0];
        index = int.Parse(data[1]);
    }

    public static void GetItemKeyByKey(string key, out string id, out int index)
    {
        // Same split as GetIdAndIndex but with no part-count check: extra parts are ignored, and a
        // key without '_' throws when data[1] is read.
        string[] data = key.Split('_');
        id = data[0];
        index = int.Parse(data[1]);
    }

    public override string ToString()
    {
        return "[SkinItem] ToString "
                + "index = " + index + ", "
                + "initFree = " + initFree + ", "
                + "coinCost = " + coinCost + ", "
                + "id = " + id + ", "
                + "cutsceneId = " + cutsceneIds.Length + ", "
                + "unlockByVisit = " + unlockByVisit;
    }
}

[System.Serializable]
public class SkinGroupItem
{
    public string id;
    public List<string> skinIds = new List<string>();
    /// <summary>
    /// Each set is one complete, conflict-free group of indices built by GenerateAllIndexGroups.
    /// </summary>
    private List<HashSet<int>> _allIndexGroups = new List<HashSet<int>>();

    public SkinGroupItem(string id_) { id = id_; }

    public List<HashSet<int>> AllIndexGroups { get { return _allIndexGroups; } }

    /// <summary>
    /// Clears the caller's set and fills it with one stored group chosen uniformly at random; it
    /// stays empty when no groups were generated.
    /// </summary>
    public void RandomIndexGroups(ref HashSet<int> indexGroups)
    {
        indexGroups.Clear();
        if (_allIndexGroups.Count == 0)
        {
            return;
        }
        int index = Random.Range(0, _allIndexGroups.Count);
        foreach (var val in _allIndexGroups[index])
        {
            indexGroups.Add(val);
        }
    }

    /// <summary>
    /// The mutex map is expected to be symmetric, as Init builds it. Fewer than GROUP_INIT_COUNT
    /// usable indices produce no groups.
    /// </summary>
    public void GenerateAllIndexGroups(List<int> index, Dictionary<int, HashSet<int>> mutex)
    {
        _allIndexGroups.Clear();
        if (index.Count == 0)
        {
            return;
        }
        var selectMutex = new HashSet<int>();
        var selectIndex = new HashSet<int>();
        FormIndexGroup(selectIndex, selectMutex, 0, index, mutex);
    }

    /// <summary>
    /// Backtracking search. selectIndex holds the current partial pick and selectMutex holds the
    /// values excluded by those picks; each time the pick reaches GROUP_INIT_COUNT, a copy is
    /// stored. Example: indices [1,2,3,4] with 1 and 2 exclusive give {1,3,4} and {2,3,4}.
    /// </summary>
    private void FormIndexGroup(HashSet<int> selectIndex, HashSet<int> selectMutex, 
                                int startIndex, List<int> index, Dictionary<int, HashSet<int>> mutex)
    {
        if (selectIndex.Count == SkinConfig.GROUP_INIT_COUNT)
        {
            var groups = new HashSet<int>();
            foreach (var val in selectIndex)
            {
                groups.Add(val);
            }
            _allIndexGroups.Add(groups);
            return;
        }
        for (int i = startIndex; i < index.Count; ++i)
        {
            int validIndex = GetValidIndex(selectMutex, i, index);
            if (validIndex == -1)
            {
                continue;
            }
            // Jumps the loop to the next allowed position, so the excluded positions skipped over
            // are not retried at this level.
            i = validIndex;
            selectIndex.Add(index[i]);
            if (mutex.ContainsKey(index[i]))
            {
                foreach (var val in mutex[index[i]])
                {
                    selectMutex.Add(val);
                }
            }
            FormIndexGroup(selectIndex, selectMutex, i + 1, index, mutex);
            // Undoes the pick. Its partners are released only if no pick still selected also
            // excludes them: with pairs 1-3 and 2-3, removing 2 while 1 is still selected keeps 3
            // excluded.
            selectIndex.Remove(index[i]);
            if (mutex.ContainsKey(index[i]))
            {
                foreach (var val in mutex[index[i]])
                {
                    if (!IsMutexOfSelected(val, selectIndex, mutex))
                    {
                        selectMutex.Remove(val);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when any selected value lists val as a partner.
    /// </summary>
    private bool IsMutexOfSelected(int val, HashSet<int> selectIndex, Dictionary<int, HashSet<int>> mutex)
    {
        foreach (var sel in selectIndex)
        {
            HashSet<int> partners;
            if (mutex.TryGetValue(sel, out partners) && partners.Contains(val))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a position in the index list, not a value, or -1 when every remaining value is
    /// excluded.
    /// </summary>
    private int GetValidIndex(HashSet<int> selectMutex, int startIndex, List<int> index)
    {
        for (int i = startIndex; i < index.Count; ++i)
        {
            if (!selectMutex.Contains(index[i]))
            {
                return i;
            }
        }
        return -1;
    }

    public override string ToString()
    {
        return "[SkinGroupItem] ToString "
               + "id = " + id + ", "
               + "skinIds = " + skinIds.Count + ", "
               + "_allIndexGroups = " + _allIndexGroups.Count;
    }
}

public class SkinConfig
{
    /// <summary>
    /// Size of each generated index group; Init also uses it as the minimum meaningful number of
    /// indices in a group.
    /// </summary>
    public const int GROUP_INIT_COUNT = 3;
    
    private static SkinConfig _instance;
    public static SkinConfig Current
    {
        get
        {
            if(_instance == null)
            {
                _instance = new SkinConfig();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Skin variants keyed by skin id, in config order; each variant's index field tells them
    /// apart.
    /// </summary>
    private Dictionary<string, List<SkinItem>> _items = new Dictionary<string, List<SkinItem>>();
    // key = skinId
    // val = groupId
    private Dictionary<string, string> _skinIdToGroupId = new Dictionary<string, string>();
    /// <summary>
    /// Group items keyed by group id, filled by Init.
    /// </summary>
    private Dictionary<string, SkinGroupItem> _groupItems = new Dictionary<string, SkinGroupItem>();

    private SkinConfig()
    {
    }

    /// <summary>
    /// Returns the dictionary's own key view, so it reflects later Init calls.
    /// </summary>
    public Dictionary<string, List<SkinItem>>.KeyCollection GetItemKeys()
    {
        return _items.Keys;
    }

    public SkinItem GetItem(string key)
    {
        string id;
        int index;
        SkinItem.GetIdAndIndex(key, out id, out index);

        return GetItem(id, index);
    }

    /// <summary>
    /// Returns the first variant whose index matches, or null when the id is unknown or no index
    /// matches.
    /// </summary>
    public SkinItem GetItem(string key,int index)
    {
        if(_items.ContainsKey(key))
        {
            for (int i = 0; i < _items[key].Count; i++)
            {
                if(_items[key][i].index == index)
                    return _items[key][i];
            }
        }

        return null;
    }

    public bool IsActive(string key,UserModel user)
    {
        // True only when at least one variant exists and every map object in the first variant's
        // objs is active for the user; a first variant with empty objs counts as active.
        bool result = false;
        List<SkinItem> items = GetItems(key);
        if (items.Count > 0)
        {
            result = true;
            SkinItem item = items[0];
            for (int i = 0; i < item.objs.Count; ++i)
            {
                MapObjectItem mapItem = MapObjectConfig.Current.GetItem(item.objs[i]);
                if (!mapItem.IsActive(user))
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }

    public bool CanEdit(string key)
    {
        // A skin can be edited only when it has more than one variant to switch between.
        if (_items.ContainsKey(key))
        {
            return _items[key].Count > 1;
        }
        return false;
    }

    public List<SkinItem> GetItems(string key)
    {
        // A known id returns the stored list itself, while an unknown id gets a new empty list on
        // each call.
        if (_items.ContainsKey(key))
        {
            return _items[key];
        }
        return new List<SkinItem>();
    }

    public SkinGroupItem GetGroupItems(string key)
    {
        if (_groupItems.ContainsKey(key))
        {
            return _groupItems[key];
        }
        return null;
    }

    public string GetGroupIdBySkinId(string id)
    {
        if (_skinIdToGroupId.ContainsKey(id))
        {
            return _skinIdToGroupId[id];
        }
        return null;
    }

    public void Init()
    {
        // All three tables are cleared so Init can run again; groups are loaded before skins.
        _skinIdToGroupId.Clear();
        _groupItems.Clear();
        _items.Clear();
        var key = "SkinGroupConfig";
        Dictionary<string, MTJSONObject> config = null;
        config = GameConfig.GetConfigCompeleteScene(key);
        if (config != null)
        {
            if (config.Count != 1)
            {
                MTDebug.LogError("[SkinConfig] Init " + key + " should has only one object.");
            }
            var itor = config.GetEnumerator();
            itor.MoveNext();
            var dict = itor.Current.Value.dict;
            if (dict.Count > 0)
            {
                itor = dict.GetEnumerator();
                List<int> index = new List<int>();
                Dictionary<int, HashSet<int>> mutex = new Dictionary<int, HashSet<int>>();
                while (itor.MoveNext())
                {
                    MTJSONObject data = itor.Current.Value;
                    string groupItemId = itor.Current.Key;
                    SkinGroupItem item = new SkinGroupItem(groupItemId);
                    index.Clear();
                    mutex.Clear();
                    // Groups with one or two indices are logged but still built, and they end up
                    // with no generated groups; zero indices is allowed.
                    if (data["index"].count > 0 && data["index"].count < GROUP_INIT_COUNT)
                    {
                        MTDebug.LogError("[SkinConfig] _skinIdToGroupId error index.count = " 
                                         + data["index"].count + ", GameConfig.SKINGROUP_INIT_COUNT = " + GROUP_INIT_COUNT);
                    }
                    for (int i = 0; i < data["skinIds"].count; ++i)
                    {
                        string skinId = data["skinIds"].Get(i).s;
                        item.skinIds.Add(skinId);
                        // A skin id already in another group is logged, and the mapping keeps the
                        // first group, but the id is still added to this group's skinIds.
                        if (_skinIdToGroupId.ContainsKey(skinId))
                        {
                            MTDebug.LogError("[SkinConfig] _skinIdToGroupId error skinId = " + skinId + ", id = " 
                                             + groupItemId + ", id2 = " + _skinIdToGroupId[skinId]);
                        }
                        else
                        {
                            _skinIdToGroupId.Add(skinId, groupItemId);
                        }
                    }
                    for (int i = 0; i < data["index"].count; ++i)
                    {
                        index.Add(data["index"].Get(i).i);
                    }
                    // Each mutex entry is a pair [a, b] stored in both directions. For example,
                    // [1, 2] gives mutex[1] = {2} and mutex[2] = {1}, so a lookup from either side
                    // finds it.
                    for (int i = 0; i < data["mutex"].count; ++i)
                    {
                        int i1 = data["mutex"].Get(i).Get(0).i;
                        int i2 = data["mutex"].Get(i).Get(1).i;
                        HashSet<int> l = null;
                        if (!mutex.TryGetValue(i1, out l))
                        {
                            l = new HashSet<int>();
                            mutex.Add(i1, l);
                        }
                        l.Add(i2);
                        if (!mutex.TryGetValue(i2, out l))
                        {
                            l = new HashSet<int>();
                            mutex.Add(i2, l);
                        }
                        l.Add(i1);
                    }
                    item.GenerateAllIndexGroups(index, mutex);
                    // With more than GROUP_INIT_COUNT indices but fewer than two valid groups, the
                    // random pick has no variety, so this is logged.
                    if (index.Count > GROUP_INIT_COUNT && item.AllIndexGroups.Count < 2)
                    {
                        MTDebug.LogError("[SkinConfig] Init " + key + " groupItem.AllIndexGroups.Count < 2. "
                                         + "groupItem.id = " + item.id);
                    }
                    _groupItems.Add(groupItemId, item);
                }
            }
            else
            {
                MTDebug.LogError("[SkinConfig] Init " + key + " has no items.");
            }
        }
        else
        {
            MTDebug.LogError("[SkinConfig] Init " + key + " is null");
        }
        key = "SkinConfig";
        config = GameConfig.GetConfigCompeleteScene(key);
        if (config != null)
        {
            if (config.Count != 1)
            {
                MTDebug.LogError("[SkinConfig] Init " + key + " should has only one object.");
            }
            var itor = config.GetEnumerator();
            itor.MoveNext();
            var dict = itor.Current.Value.dict;
            if (dict.Count > 0)
            {
                itor = dict.GetEnumerator();
                while (itor.MoveNext())
                {
                    MTJSONObject data = itor.Current.Value;
                    // Skins are grouped by their "id" field rather than the entry key, so entries
                    // that share an id become variants of one skin.
                    string id = data.GetString("id");
                    int index = data.GetInt("index");
                    if (!_items.ContainsKey(id))
                    {
                        _items.Add(id, new List<SkinItem>());
                    }
                    var item = new SkinItem(id, index);
                    item.initFree = data.GetBool("initFree");
                    item.unlockByVisit = data.GetInt("unlockByVisit");
                    item.coinCost = data.GetInt("coin");
                    item.location = data.GetString("location");
                    item.editorIcon = data.GetString("editorIcon");
                    // The icon is stored as "areaId/icon".
                    item.icon = data.GetString("areaId") + "/" + data.GetString("icon");
                    // The array is sized from the config, so a skin with no cutscenes gets an
                    // empty array and CutsceneId returns an empty string.
                    item.cutsceneIds = new string[data["cutscene"].count];
                    for (int i = 0; i < data["cutscene"].count; ++i)
                    {
                        item.cutsceneIds[i] = data["cutscene"].Get(i).s;
                    }
                    for (int i = 0; i < data["objs"].count; ++i)
                    {
                        item.objs.Add(data["objs"].Get(i).s);
                    }
                    _items[id].Add(item);
                }
            }
            else
            {
                MTDebug.LogError("[SkinConfig] Init " + key + " has no items.");
            }
        }
        else
        {
            MTDebug.LogError("[SkinConfig] Init " + key + " is null");
        }
    }

    public void DebugInfo()
    {
        var itor = _skinIdToGroupId.GetEnumerator();
        while (itor.MoveNext())
        {
        }
        var itor2 = _groupItems.GetEnumerator();
        while (itor2.MoveNext())
        {
        }
        var itor3 = _items.GetEnumerator();
        while (itor3.MoveNext())
        {
        }
    }
}
