using System.Collections.Generic;
using QuabeRex.Utils;

/// <summary>
/// Lazily created singleton over the EventConfig table, kept as rows by id.
/// </summary>
public class EventConfig
{
    private static EventConfig _instance;
    public static EventConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EventConfig();
            }
            return _instance;
        }
    }

    private Dictionary<string, MTJSONObject> _items = new Dictionary<string, MTJSONObject>();

    /// <summary>
    /// The rows by id; each row's "conditions" lists the tasks that must be finished.
    /// </summary>
    public Dictionary<string, MTJSONObject> Items
    {
        get { return _items; }
    }

    public void Init()
    {
        _items.Clear();
        Dictionary<string, MTJSONObject> config = GameConfig.GetConfigCompeleteScene(MapTaskConfEnums.fileNames[1]);
        if (config == null)
        {
            MTDebug.LogError("[EventConfig] Init Config is null");
            return;
        }
        if (config.Count != 1)
        {
            MTDebug.LogError("[EventConfig] Init Config should has only one object.");
        }
        var enumer = config.GetEnumerator();
        enumer.MoveNext();
        foreach (var pair in enumer.Current.Value.dict)
        {
            _items[pair.Key] = pair.Value;
        }
    }
}
