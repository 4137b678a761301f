/*
 * Keeps one lazily created instance holding character entries keyed by id. Init fills the entries
 * from either an editor JSON file or the scene config. Callers then read them through ContainsId,
 * GetItem or Items. Init must run before lookups find anything, and each successful Init replaces
 * the previous entries.
 */
using System;
using System.Collections.Generic;
using QuabeRex.Utils;
using QuabeRex;

public class CharactorConfig  {

	private static CharactorConfig _instance;

	/// <summary>
	/// Entries are keyed by the config object's child keys. Init clears and refills this map, and
	/// ContainsId and GetItem read it directly rather than through Items.
	/// </summary>
	private Dictionary<string, CharactorConfigItem> _items = new Dictionary<string, CharactorConfigItem> ();

    private CharactorConfig()
    {

    }

    public static CharactorConfig Current
    {
        get
        {
            if (CharactorConfig._instance == null)
            {
                CharactorConfig._instance = new CharactorConfig();
            }
            return CharactorConfig._instance;
        }
    }

    public Dictionary<string, CharactorConfigItem> Items
    {
        get
        {
            if (_items == null)
            {
                _items = new Dictionary<string, CharactorConfigItem>();
            }
            return _items;
        }
    }

	

    public bool ContainsId(string id)
    {
        if (_items.ContainsKey(id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An unknown id logs an error and returns null, so callers must handle null.
    /// </summary>
    public CharactorConfigItem GetItem(string id)
    {
        if (_items.ContainsKey(id))
        {
            return _items[id];
        }
        MTDebug.LogError("[CharactorConfig] CharactorConfigItem not found id = " + id);
        return null;
    }

    /// <summary>
    /// When loadFormConfFile is true the data comes from the file at the editor config path;
    /// otherwise it comes from the scene config. If no data is found, the current entries are left
    /// untouched and only an error is logged.
    /// </summary>
    public void Init(bool loadFormConfFile = false)
    {
        string scriptName = "CharactorConfig";
        Dictionary<string, MTJSONObject> configData = null;

        if (loadFormConfFile)
        {
            string configPath = GameConfig.GetEditorConfigPath(scriptName);
            MTJSONObject json = MTJSON.Deserialize(FileUtil.ReadAllText(configPath), true);

            configData = json.dict;
        }
        else
        {
            configData = GameConfig.GetConfigCompeleteScene(scriptName);
        }
        if (configData != null)
        {
            _items.Clear();

            // Only the first top-level object is read; any others are ignored after the error is
            // logged.
            if (configData.Count != 1)
            {
                MTDebug.LogError("[CharactorConfig] Init ObjectConfig should has only one object.");
            }

            Dictionary<string, QuabeRex.Utils.MTJSONObject>.Enumerator etor = configData.GetEnumerator();

            etor.MoveNext();

            // Each child key of that first object becomes a character id.
            Dictionary<string, QuabeRex.Utils.MTJSONObject> table = etor.Current.Value.dict;
            if (table.Count > 0)
            {
                etor = table.GetEnumerator();
                while (etor.MoveNext())
                {
                    string key = etor.Current.Key;

                    QuabeRex.Utils.MTJSONObject item = etor.Current.Value;

                    CharactorConfigItem charactorConfigItem = new CharactorConfigItem(key);


                    charactorConfigItem.defaultWalk = item.GetString("defaultWalk", string.Empty);


                    // The three lists are filled in config order, so index i of walkStartTasks,
                    // walks and walkEndTasks forms one group. A count mismatch is logged, but the
                    // entry is still added.
                    for (int i1 = 0; i1 < item["walkStartTasks"].count;i1++ )
                    {
                        charactorConfigItem.walkStartTasks.Add(item["walkStartTasks"].Get(i1).s);
                    }

                    for (int i2 = 0; i2 < item["walkEndTasks"].count; i2++)
                    {
                        charactorConfigItem.walkEndTasks.Add(item["walkEndTasks"].Get(i2).s);
                    }

                    for (int i3 = 0; i3 < item["walks"].count; i3++)
                    {
                        charactorConfigItem.walks.Add(item["walks"].Get(i3).s);
                    }


                    if (charactorConfigItem.walkStartTasks.Count != charactorConfigItem.walkEndTasks.Count ||
                        charactorConfigItem.walkStartTasks.Count != charactorConfigItem.walks.Count)
                    {
                        MTDebug.LogError("[CharactorConfig] Init item.walkStartTasks.Count != item.walkEndTasks.Count || item.walkStartTasks.Count != item.walks.Count. item = " + charactorConfigItem.ToString());
                    }


                    _items.Add(key, charactorConfigItem);
                }
            }
            else
            {
                MTDebug.LogError("[CharactorConfig] Init ObjectConfig has no items.");
            }
        }
        else
        {
            MTDebug.LogError("[CharactorConfig] Init ObjectConfig is null");
        }
    }
}
