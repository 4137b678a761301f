/*
 * Init rebuilds three things from three tables, resetting each first so a second call reloads
 * them. It builds a flag mask of the start types named in FeedbackLimit, a map from row key to
 * cutscene list, and one list merging every enter-map row. The getters then pick uniformly at
 * random among the listed ids, or give an empty string.
 */
using System;
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// Lazily created singleton over the feedback tables: the cutscenes played on entering the map and
/// after a cutscene ends (keyed by its name), and the cutscene start types that hold them back.
/// </summary>
public class FeedbackConfig
{
    private static FeedbackConfig _instance;
    public static FeedbackConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FeedbackConfig();
            }
            return _instance;
        }
    }

    /// <summary>
    /// None means no start type holds feedback back.
    /// </summary>
    private CutsceneStartType _limitTypes = CutsceneStartType.None;
    private Dictionary<string, List<string>> _cutsceneFinish = new Dictionary<string, List<string>>();
    private List<string> _enterMap = new List<string>();

    public void Init()
    {
        _limitTypes = CutsceneStartType.None;
        foreach (var pair in ReadTable(FeedbackEnumsFileEnum.FeedbackLimit))
        {
            MTJSONObject keys = pair.Value.Get(KeyFeedbackLimitEnum.stringKeys.ToString());
            // A row without stringKeys adds nothing.
            for (int i = 0; keys != null && i < keys.count; i++)
            {
                // Names are OR-ed into one mask; a name that is not a CutsceneStartType makes
                // Enum.Parse throw.
                _limitTypes |= (CutsceneStartType)Enum.Parse(typeof(CutsceneStartType), keys.Get(i).s);
            }
        }
        _cutsceneFinish.Clear();
        foreach (var pair in ReadTable(FeedbackEnumsFileEnum.CutsceneFinishFeedbackConfig))
        {
            _cutsceneFinish[pair.Key] = ReadCutscenes(pair.Value);
        }
        _enterMap.Clear();
        foreach (var pair in ReadTable(FeedbackEnumsFileEnum.EnterMapFeedbackConfig))
        {
            // Rows are merged with duplicates kept, so an id listed twice is twice as likely to be
            // picked.
            _enterMap.AddRange(ReadCutscenes(pair.Value));
        }
    }

    /// <summary>
    /// False while a cutscene of a start type that FeedbackLimit names is playing.
    /// </summary>
    public bool CanPlayFeedback()
    {
        // With no limit types the cutscene manager is not asked at all.
        return _limitTypes == CutsceneStartType.None || !CutsceneManager.Current.Has(_limitTypes);
    }

    /// <summary>
    /// A random cutscene of the table, or an empty string.
    /// </summary>
    public string GetEnterMapCutsceneId()
    {
        return RandomOf(_enterMap);
    }

    public string GetCutsceneFinishMapCutsceneId(string cutsceneName)
    {
        List<string> cutscenes;
        // A null or unknown name gives an empty string.
        if (cutsceneName != null && _cutsceneFinish.TryGetValue(cutsceneName, out cutscenes))
        {
            return RandomOf(cutscenes);
        }
        return string.Empty;
    }

    private static string RandomOf(List<string> ids)
    {
        if (ids.Count == 0)
            return string.Empty;
        // The int overload excludes the maximum, e.g. three ids give an index of 0, 1 or 2.
        return ids[UnityEngine.Random.Range(0, ids.Count)];
    }

    private static Dictionary<string, MTJSONObject> ReadTable(FeedbackEnumsFileEnum table)
    {
        Dictionary<string, MTJSONObject> config = GameConfig.GetConfigCompeleteScene(table.ToString());
        if (config == null)
        {
            MTDebug.LogError("[FeedbackConfig] Init Config is null: " + table);
            // An empty map lets Init's loops run over nothing.
            return new Dictionary<string, MTJSONObject>();
        }
        if (config.Count != 1)
        {
            MTDebug.LogError("[FeedbackConfig] Init Config should has only one object: " + table);
        }
        var enumer = config.GetEnumerator();
        enumer.MoveNext();
        return enumer.Current.Value.dict;
    }

    private static List<string> ReadCutscenes(MTJSONObject row)
    {
        return ClickFeedbackConfig.ReadStrings(row.Get(KeyEnterMapFeedbackConfigEnum.cutscene.ToString()));
    }
}
