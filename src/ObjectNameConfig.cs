/*
 * Lazily created singleton that maps object-name keys to the task id that unlocks them, loaded
 * from the "ObjectNameConfig" game config. Init must run first; until then IsUnlocked returns
 * false and GetKeysUnlockedBy returns an empty list.
 */
using System.Collections.Generic;

public class ObjectNameConfig
{
    private static ObjectNameConfig _instance;
    public static ObjectNameConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ObjectNameConfig();
            }
            return _instance;
        }
    }

    private Dictionary<string, string> _items = new Dictionary<string, string>();

    private ObjectNameConfig()
    {
    }

    public bool IsUnlocked(string key, UserModel model)
    {
        // An unknown key counts as locked; otherwise the answer is whether the user has the mapped
        // task active.
        if (_items.ContainsKey(key))
        {
            return model.IsActive(_items[key]);
        }
        return false;
    }

    public void Init()
    {
        // Clearing first lets Init run again without duplicate-key errors.
        _items.Clear();
        var config = GameConfig.Instance.GetConfig("ObjectNameConfig").dict;
        if (config != null)
        {
            // Only the first top-level object is read; extra objects are logged but otherwise
            // ignored.
            if (config.Count != 1)
            {
                MTDebug.LogError("[ObjectNameConfig] Init ObjectConfig should has only one object.");
            }
            var itor = config.GetEnumerator();
            itor.MoveNext();
            var dict = itor.Current.Value.dict;
            if (dict.Count > 0)
            {
                itor = dict.GetEnumerator();
                while (itor.MoveNext())
                {
                    // An entry without "active" maps to an empty string.
                    _items.Add(itor.Current.Key, itor.Current.Value.GetString("active", string.Empty));
                }
            }
            else
            {
                MTDebug.LogError("[ObjectNameConfig] Init ObjectConfig has no items.");
            }
        }
        else
        {
            MTDebug.LogError("[ObjectNameConfig] Init ObjectConfig is null");
        }
    }

    /// <summary>
    /// The keys whose name the given task unlocks.
    /// </summary>
    public List<string> GetKeysUnlockedBy(string taskId)
    {
        // Linear scan over every entry. The result is empty when no key matches and follows
        // dictionary enumeration order.
        List<string> keys = new List<string>();
        foreach (KeyValuePair<string, string> item in _items)
        {
            if (item.Value == taskId)
            {
                keys.Add(item.Key);
            }
        }
        return keys;
    }

    public void DebugInfo()
    {
        var itor = _items.GetEnumerator();
        while (itor.MoveNext())
        {
            MTDebug.Log(string.Format("[ObjectNameConfig] KeyValue key = {0}, value = {1}", itor.Current.Key, itor.Current.Value));
        }
    }
}
