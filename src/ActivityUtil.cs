/*
 * Keeps one activity's settings and saves the settings of every controlled activity to a JSON list
 * file. ActivityConfig maps its properties to and from a JSON dict and stores array fields as
 * comma-joined strings. ActivityConfigDataModel.Serialize collects each controller's config from
 * ActivityManager, replaces any stored entry with the same activityID, and writes the whole list
 * to activity_conf.db under the persistent data path. Deserialize reads that file back into Data,
 * or falls back to an empty list.
 */
using QuabeRex;
using QuabeRex.Utils;
using System;
using System.Collections.Generic;

public class ActivityConfig
{
    /// <summary>
    /// Holds the dict last passed to DeserializeFromJson or created by SerializeToJson. Serializing
    /// writes into this same object, so keys it holds that this class never sets are kept.
    /// </summary>
    MTJSONObject _data;

    public string Type { get; protected set; }

    public int Id { get; protected set; }

    public long OpenTime { get; protected set; }

    public long CloseTime { get; protected set; }

    public int Duration { get; protected set; }

    public int Level { get; protected set; }

    public MTJSONObject Furnitures { get; protected set; }

    public string[] Tasks { get; protected set; }

    public string[] UnlockCharacters { get; protected set; }

    public string[] UnlockFunFacts { get; protected set; }

    public virtual MTJSONObject SerializeToJson()
    {
        if (_data == null)
        {
            _data = MTJSONObject.CreateDict();
        }
        MTJSONObject list = _data;
        list.Add("activityID", Id);
        list.Add("type", Type);
        list.Add("level", Level);
        list.Add("startAt", OpenTime);
        list.Add("endAt", CloseTime);
        list.Add("duration", Duration);
        list.Add("furniture", Furnitures);
        // Each array is stored as one comma-joined string, e.g. Tasks ["3","7"] becomes "3,7", and
        // an empty array becomes "".
        list.Add("task", string.Join(",", Tasks));
        list.Add("unlockCharacters", string.Join(",", UnlockCharacters));
        list.Add("unlockFunFacts", string.Join(",", UnlockFunFacts));
        return list;
    }

    /// <summary>
    /// A null argument leaves every property unchanged.
    /// </summary>
    public virtual void DeserializeFromJson(MTJSONObject data)
    {
        if (data != null)
        {
            _data = data;
            Id = data.GetInt("activityID", 0);
            Type = data.GetString("type", string.Empty);
            OpenTime = data.GetLong("startAt", 0L);
            CloseTime = data.GetLong("endAt", 0L);
            Duration = data.GetInt("duration", 0);
            Level = data.GetInt("level", 0);
            Furnitures = data.Get("furniture");
            string str = data.GetString("task", string.Empty);
            // An empty or missing string gives an empty array instead of one empty element, so an
            // empty array survives a round trip. Split keeps empty pieces, so "a,,b" gives three
            // entries.
            if (!string.IsNullOrEmpty(str))
            {
                Tasks = data.GetString("task", string.Empty).Split(new char[] { ',' });
            }
            else
            {
                Tasks = new string[0];
            }
            string str1 = data.GetString("unlockCharacters", string.Empty);
            UnlockCharacters = (string.IsNullOrEmpty(str1) ? new string[0] : str1.Split(new char[] { ',' }));
            string str2 = data.GetString("unlockFunFacts", string.Empty);
            UnlockFunFacts = (string.IsNullOrEmpty(str2) ? new string[0] : str2.Split(new char[] { ',' }));
        }
    }
}

public class ActivityConfigDataModel
{
    public MTJSONObject Data { get; set; }

    public ActivityConfigDataModel()
    {
    }

    public void Serialize()
    {
        if (Data == null)
        {
            Data = MTJSONObject.CreateList();
        }
        foreach (KeyValuePair<ActivityType, IActivityController> controller in Singleton<ActivityManager>.Instance.Controllers)
        {
            if (controller.Value == null)
            {
                continue;
            }
            // Stored entries with the same activityID are removed first, walking backwards so
            // RemoveAt does not skip the next item. Entries for activities that no longer have a
            // controller stay in the list.
            MTJSONObject mTJSONObject = controller.Value.GetConfig().SerializeToJson();
            List<MTJSONObject> list = Data.list;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].GetInt("activityID", 0) == mTJSONObject.GetInt("activityID", 0))
                {
                    list.RemoveAt(i);
                }
            }
            Data.Add(mTJSONObject);
        }
        string str = string.Concat(UnityEngine.Application.persistentDataPath, "/activity_conf.db");
        FileUtil.SafeWriteAllText(str, Data.ToString());
    }

    public void Deserialize()
    {
        // Reads the file Serialize wrote and decodes it with the platform default encoding.
        byte[] numArray = FileUtil.SafeReadAllBytes(string.Concat(UnityEngine.Application.persistentDataPath, "/activity_conf.db"));
        if (numArray != null && numArray.Length > 0)
        {
            string str = System.Text.Encoding.Default.GetString(numArray);
            Data = StringUtil.DeserializeFromStringToMTJson(str);
        }
        // Covers both a missing file and a parse that yields null.
        if (Data == null)
        {
            Data = MTJSONObject.CreateList();
        }
    }

    public void Reset()
    {
        Data = MTJSONObject.CreateList();
    }
}
