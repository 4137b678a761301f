/*
 * Describes how many random collectibles of each type and size a level asks for, keyed by strings
 * of the form type_rowSpan_colSpan. ParseJson fills collNumConf from the collR key and mirrors
 * each entry as a CollectRandomConfigUnit in confList. It also reads preset grid positions.
 * ParseConfig counts a level's placed collections into collSceneConf using the same key format, so
 * the two dictionaries can be compared key by key. GetJsonData writes collNumConf back out.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

public class CollectRandomConfig
{
    public Dictionary<string, int> collNumConf;
    public Dictionary<string, int> collSceneConf;

    public List<CollectRandomConfigUnit> confList;
    public HashSet<GridPosition> presetCollR;

    public CollectRandomConfig()
    {
        confList = new List<CollectRandomConfigUnit>();
    }

    public CollectRandomConfig(Dictionary<string, MTJSONObject> jo)
    {
        confList = new List<CollectRandomConfigUnit>();
        ParseJson(jo);
    }

    /// <summary>
    /// 关卡中的collection生成collSceneConf, 不解析collNumConf
    /// 不添加Bear
    /// </summary>
    /// <param name="collList">关卡中的collection</param>
    public void ParseConfig(List<CollectionConfig> collList)
    {
        // A null list returns before collSceneConf is created, leaving any earlier value in place.
        if (collList == null) { return; }

        collSceneConf = new Dictionary<string, int>();
        for (int i = 0; i < collList.Count; i++)
        {
            CollectionConfig coll = collList[i];
            if (coll.type == CollectionType.Bear) { continue; }

            // Keys ignore orientation, so a 1x2 and a 2x1 collection of the same type both count
            // under the key ending in _2_1.
            string key = CollectionConfig.GetKeyByTypeAndSpan(coll);
            int numInConf = 0;
            collSceneConf.TryGetValue(key, out numInConf);
            if (collSceneConf.ContainsKey(key))
                collSceneConf[key] = numInConf + 1;
            else
                collSceneConf.Add(key, numInConf + 1);
        }
    }

    public void ParseJson(Dictionary<string, MTJSONObject> json)
    {
        collNumConf = new Dictionary<string, int>();
        if (json.ContainsKey("collR"))
        {
            // In list form, each element is a dictionary and only its first entry is read. Bear
            // units are kept out of confList but are still counted in collNumConf.
            if (json["collR"].isList)
            {
                var list = json["collR"].list;
                for (int i = 0; i < list.Count; i++)
                {
                    var collDict = list[i].dict;
                    var iter = collDict.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        // A key already present in collNumConf makes Add throw.
                        collNumConf.Add(iter.Current.Key, iter.Current.Value.i);

                        CollectRandomConfigUnit confItem = new CollectRandomConfigUnit();
                        confItem.ParseConf(iter.Current.Key, iter.Current.Value.i);
                        if (confItem.type != CollectionType.Bear)
                        {
                            confList.Add(confItem);
                        }
                        break;
                    }
                }
            }
            else if (json["collR"].isDict)
            {
                // In dictionary form every entry is read, and no type is left out of confList.
                var collDict = json["collR"].dict;
                var iter = collDict.GetEnumerator();
                while (iter.MoveNext())
                {
                    collNumConf.Add(iter.Current.Key, iter.Current.Value.i);

                    CollectRandomConfigUnit confItem = new CollectRandomConfigUnit();
                    confItem.ParseConf(iter.Current.Key, iter.Current.Value.i);
                    confList.Add(confItem);
                }
            }
        }

        if (json.ContainsKey("presetCollR") && json["presetCollR"] != null)
        {
            var jl = json["presetCollR"].list;
            presetCollR = new HashSet<GridPosition>();
            // The list is a flat run of integer pairs. len rounds the count down to an even
            // number, so five values give two positions and the fifth is ignored.
            for (int i = 0, len = jl.Count / 2 * 2; i < len; i += 2)
            {
                presetCollR.Add(new GridPosition(jl[i].i, jl[i + 1].i));
            }
        }
        else
            presetCollR = null;
    }

    public MTJSONObject GetJsonData()
    {
        // Returns null when ParseJson has never run.
        if (collNumConf == null) { return null; }

        MTJSONObject ret = MTJSONObject.CreateDict();
        // Always writes the list form, with one single-entry dictionary per key, which ParseJson's
        // list branch reads back. Only collR is written.
        MTJSONObject wholeList = MTJSONObject.CreateList();
        ret.Add("collR", wholeList);
        var iter = collNumConf.GetEnumerator();
        while (iter.MoveNext())
        {
            string key = iter.Current.Key;
            int num = iter.Current.Value;

            MTJSONObject confItem = MTJSONObject.CreateDict();
            confItem.Add(key, num);
            wholeList.Add(confItem);
        }

        return ret;
    }
}

public class CollectRandomConfigUnit
{
    public CollectionType type;
    public int rowSpan;
    public int colSpan;
    public int numInConf;

    public CollectRandomConfigUnit(CollectionType type, int rowSpan, int colSpan, int numInConf)
    {
        this.type = type;
        this.rowSpan = rowSpan;
        this.colSpan = colSpan;

        this.numInConf = numInConf;
    }

    public CollectRandomConfigUnit()
    {

    }

    /// <summary>
    /// Splits a key such as Bear_2_1 into the type name and the two spans, passing 0 as the
    /// fallback for each span. A key with fewer than three underscore-separated parts throws on
    /// indexing.
    /// </summary>
    public void ParseConf(string key, int num)
    {
        string[] keys = key.Split('_');

        type = DataUtil.ParseEnum<CollectionType>(keys[0]);
        rowSpan = StringUtil.TryParseString(keys[1], 0);
        colSpan = StringUtil.TryParseString(keys[2], 0);
        numInConf = num;
    }
}
