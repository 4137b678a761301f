/*
 * Reads the Closeup table's one object into a map from row key to CloseupItem. Each item gets two
 * object ids, two anims, a next and a cutsceneName, and an absent key is read as an empty string.
 * Init clears the map first, so calling it again reloads it, and a missing table leaves it empty.
 * GetItemKeys and GetItem only read the map.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

/// <summary>
/// Lazily created singleton over the Closeup table. Init must run before GetItem.
/// </summary>
public class CloseupConfig
{
    private static CloseupConfig _instance;
    public static CloseupConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CloseupConfig();
            }
            return _instance;
        }
    }

    private Dictionary<string, CloseupItem> _items = new Dictionary<string, CloseupItem>();

    public void Init()
    {
        _items.Clear();
        Dictionary<string, MTJSONObject> config = GameConfig.GetConfigCompeleteScene(MapCloseupConfEnumsFileEnum.Closeup.ToString());
        if (config == null)
        {
            MTDebug.LogError("[CloseupConfig] Init Config is null");
            return;
        }
        // Only the first object the enumerator gives is read; any others are logged and ignored.
        if (config.Count != 1)
        {
            MTDebug.LogError("[CloseupConfig] Init Config should has only one object.");
        }
        var enumer = config.GetEnumerator();
        enumer.MoveNext();
        foreach (var pair in enumer.Current.Value.dict)
        {
            MTJSONObject json = pair.Value;
            CloseupItem item = new CloseupItem(pair.Key);
            // Each slot is added even when its key is absent, so obj and obj2 (and anim and anim2)
            // keep fixed positions.
            item.objectId.Add(json.GetString(KeyCloseupEnum.obj.ToString(), string.Empty));
            item.objectId.Add(json.GetString(KeyCloseupEnum.obj2.ToString(), string.Empty));
            item.anim.Add(json.GetString(KeyCloseupEnum.anim.ToString(), string.Empty));
            item.anim.Add(json.GetString(KeyCloseupEnum.anim2.ToString(), string.Empty));
            item.next = json.GetString(KeyCloseupEnum.next.ToString(), string.Empty);
            item.cutsceneName = json.GetString(KeyCloseupEnum.cutsceneName.ToString(), string.Empty);
            _items[pair.Key] = item;
        }
    }

    public IEnumerable<string> GetItemKeys()
    {
        return _items.Keys;
    }

    public CloseupItem GetItem(string key)
    {
        CloseupItem item;
        // An unknown key leaves item null; a null key makes TryGetValue throw.
        _items.TryGetValue(key, out item);
        return item;
    }
}
