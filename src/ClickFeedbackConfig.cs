using System.Collections.Generic;
using QuabeRex.Utils;

/// <summary>
/// Lazily created singleton over the ClickFeedbackConfig table. Init must run before GetItems.
/// </summary>
public class ClickFeedbackConfig
{
    private static ClickFeedbackConfig _instance;
    public static ClickFeedbackConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ClickFeedbackConfig();
            }
            return _instance;
        }
    }

    private List<ClickFeedbackItem> _items = new List<ClickFeedbackItem>();

    public void Init()
    {
        _items.Clear();
        Dictionary<string, MTJSONObject> config = GameConfig.GetConfigCompeleteScene(TaskConfigEnumsFileEnum.ClickFeedbackConfig.ToString());
        if (config == null)
        {
            MTDebug.LogError("[ClickFeedbackConfig] Init Config is null");
            return;
        }
        if (config.Count != 1)
        {
            MTDebug.LogError("[ClickFeedbackConfig] Init Config should has only one object.");
        }
        var enumer = config.GetEnumerator();
        enumer.MoveNext();
        foreach (var pair in enumer.Current.Value.dict)
        {
            MTJSONObject json = pair.Value;
            ClickFeedbackItem item = new ClickFeedbackItem(pair.Key);
            item.obj = json.GetString(KeyClickFeedbackConfigEnum.obj.ToString(), string.Empty);
            item.mutex = json.GetBool(KeyClickFeedbackConfigEnum.mutex.ToString(), false);
            item.clickCount = json.GetInt(KeyClickFeedbackConfigEnum.clickCount.ToString(), 0);
            foreach (string action in ReadStrings(json.Get(KeyClickFeedbackConfigEnum.actions.ToString())))
            {
                item.actions.Add(action);
            }
            item.activeTasks = ReadTaskGroups(json.Get(KeyClickFeedbackConfigEnum.active.ToString()));
            item.unactiveTasks = ReadTaskGroups(json.Get(KeyClickFeedbackConfigEnum.unactive.ToString()));
            item.cutsceneIds = ReadStrings(json.Get(KeyClickFeedbackConfigEnum.cutscene.ToString()));
            _items.Add(item);
        }
    }

    /// <summary>
    /// Fills items in place with those for this object and click count that are active for user.
    /// </summary>
    public void GetItems(ref List<ClickFeedbackItem> items, string objectId, int clickCount, UserModel user)
    {
        items.Clear();
        foreach (ClickFeedbackItem item in _items)
        {
            if (item.obj == objectId && item.clickCount == clickCount && user.IsActive(item.activeTasks, item.unactiveTasks))
            {
                items.Add(item);
            }
        }
    }

    /// <summary>
    /// A list of strings, or a single string read as a one-item list; FeedbackConfig reads its
    /// cutscenes so too.
    /// </summary>
    public static List<string> ReadStrings(MTJSONObject node)
    {
        List<string> result = new List<string>();
        if (node == null)
            return result;
        if (node.isList)
        {
            for (int i = 0; i < node.count; i++)
            {
                result.Add(node.Get(i).s);
            }
        }
        else if (!string.IsNullOrEmpty(node.s))
        {
            result.Add(node.s);
        }
        return result;
    }

    /// <summary>
    /// Each entry is a list of task ids or a single id, read as a one-id group.
    /// </summary>
    private static List<List<string>> ReadTaskGroups(MTJSONObject node)
    {
        List<List<string>> result = new List<List<string>>();
        if (node == null || !node.isList)
            return result;
        for (int i = 0; i < node.count; i++)
        {
            result.Add(ReadStrings(node.Get(i)));
        }
        return result;
    }
}
