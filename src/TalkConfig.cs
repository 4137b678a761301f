/*
 * Loads talk lines from the TalkConfig JSON and picks one for a character, action and map point.
 * GetTalkId keeps lines for that character and action, prefers lines tied to the point over lines
 * with no points, and avoids repeating the line chosen last. It then applies a per-character
 * chance that falls each time the same character is asked about the same point again.
 */
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;

using System.Text;

[System.Serializable]
public class TalkItem
{
    public string id;
    public string objectId;
    public HashSet<string> actions = new HashSet<string>();
    public HashSet<string> points = new HashSet<string>();
    public string image;
    /// <summary>
    /// In seconds: Init divides the configured value by 1000, so 1500 becomes 1.5.
    /// </summary>
    public float delay;

    public TalkItem(string id_)
    {
        this.id = id_;
    }

    public override string ToString()
    {
        return string.Format("[TalkItem] ToString id = {0}, objectId = {1}, actions = {2}, points = {3}, image = {4}, delay = {5}",
                             id, objectId, actions.Count, points.Count, image, delay);
    }
}


public class TalkConfig
{
    static TalkConfig _instance;
    /// <summary>
    /// Key of the last line returned, shared by all characters; it is set only when a line is
    /// actually returned.
    /// </summary>
    string lastKey;

    private TalkConfig()
    {
    }

    public static TalkConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TalkConfig();
            }
            return _instance;
        }
    }

    Dictionary<string, TalkItem> _items = new Dictionary<string, TalkItem>();
	/// <summary>
	/// Per-character talk chance in percent, and the point that chance belongs to.
	/// </summary>
	Dictionary<string, int> TalkProbabilityDic = new Dictionary<string, int>();
	Dictionary<string, string> TalkPointDic = new Dictionary<string, string>();

    public TalkItem GetItem(string key)
    {
        if (_items.ContainsKey(key))
        {
            return _items[key];
        }

        return null;
    }

    public TalkItem GetTalkId(string objId, string action, string pointId)
    {
        var itemsIds = new List<string>();
        var allPointItems = new List<string>();

        var itr = _items.Keys.GetEnumerator();
        while(itr.MoveNext()){
            var item = _items[itr.Current];

            // Lines with an empty point set apply to any point, and they are used only when no
            // line names pointId.
            if(item.objectId == objId && item.actions.Contains(action)){
                if(item.points.Contains(pointId)){
                    itemsIds.Add(itr.Current);
                }else if(item.points.Count == 0){
                    allPointItems.Add(itr.Current);
                }
            }
        }

        string key = null;
        if (itemsIds.Count > 0)
        {
            if (itemsIds.Count > 1)
            {
                // With two or more candidates, draws again until the pick differs from lastKey; a
                // single candidate is used even if it repeats.
                while (key == null || key == lastKey)
                {
                    key = itemsIds[UnityEngine.Random.Range(0, itemsIds.Count)];
                }
            }
            else
            {
                key = itemsIds[0];
            }
        }
        else if (allPointItems.Count > 0)
        {
            if (allPointItems.Count > 1)
            {
                while (key == null || key == lastKey)
                {
                    key = allPointItems[UnityEngine.Random.Range(0, allPointItems.Count)];
                }
            }
            else
            {
                key = allPointItems[0];
            }
        }

        if (key != null && _items.ContainsKey(key))
        {
        }
        else
        {
            return null;
        }

		// The chance is updated before the roll. At a new point it is 100, so the roll always
		// passes. Each later lookup at the same point divides it by 10 with integer division,
		// giving 10, then 1, then 0; after that no line is returned until the point changes.
		if (TalkPointDic.ContainsKey(objId))
		{
            if (TalkPointDic[objId] == pointId)
			{
				TalkProbabilityDic[objId] /= 10;
			}
			else
			{
				TalkProbabilityDic[objId] = 100;
                TalkPointDic[objId] = pointId;
			}
		}
		else
		{
            TalkPointDic.Add(objId, pointId);
            TalkProbabilityDic.Add(objId, 100);
		}

		int probability = TalkProbabilityDic[objId];
		if (UnityEngine.Random.Range(0, 100) >= probability)
		{
			return null;
		}

        lastKey = key;
        return _items[key];
    }

    public void Init()
    {
        // Only the items are cleared; per-character chances and lastKey carry over.
        _items.Clear();

        Dictionary<string, MTJSONObject> jsonObj_complete = null;
        string configName = "TalkConfig";
        jsonObj_complete = GameConfig.GetConfigCompeleteScene(configName);

        if (null != jsonObj_complete)
        {
            if (jsonObj_complete.Count != 1)
            {
                MTDebug.LogError("[TalkConfig] Init Config should has only one object.");
            }
            var enumer = jsonObj_complete.GetEnumerator();
            enumer.MoveNext();
            Dictionary<string, MTJSONObject> dict = enumer.Current.Value.dict;
            if (dict.Count > 0)
            {
                enumer = dict.GetEnumerator();
                string key;
                MTJSONObject jsonItem;
                while (enumer.MoveNext())
                {
                    key = enumer.Current.Key;
                    jsonItem = enumer.Current.Value;
                    TalkItem item = new TalkItem(key);
                    item.objectId = jsonItem.GetString("obj", string.Empty);
                    item.delay = jsonItem.GetFloat("delay", 0) / 1000;
                    item.image = jsonItem.GetString("image", string.Empty);

                    // actions and points are sets, so repeated entries collapse into one.
                    for (int i = 0; i < jsonItem["actions"].count; i++)
                    {
                        item.actions.Add(jsonItem["actions"].Get(i).s);
                    }
                    for (int i = 0; i < jsonItem["points"].count; i++)
                    {
                        item.points.Add(jsonItem["points"].Get(i).s);
                    }

                    _items.Add(key, item);
                }
            }
            else
            {
                MTDebug.LogError("[TalkConfig] Init Config has no items.");
            }
        }
        else
        {
            MTDebug.LogError("[TalkConfig] Init Config is null");
        }
    }

	public void DebugInfo()
	{
		var itr = _items.GetEnumerator();
		while (itr.MoveNext())
		{
		}
	}
}
