/*
 * Loads character profiles and fun facts from two named game configs into lookup tables held by a
 * lazily created shared instance. Init must run before the tables are used. Each reader expects
 * its config to hold one top-level object whose entries are individual records, and it builds
 * items from those records in enumeration order. CheckTaskUnlock then uses TaskConfig to check
 * that the task linked to each character or fun fact lists that id among the ids it unlocks. It
 * logs an error for each mismatch instead of stopping.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

public class CharacterInfoConfig
{
    private static CharacterInfoConfig _instance = null;
    public Dictionary<string, CharacterInfoItem> characterInfos;
    public Dictionary<string, FunFactItem> funfacts;
    public List<CharacterInfoItem> characterList = new List<CharacterInfoItem>();

    public CharacterInfoConfig()
    {
        characterInfos = new Dictionary<string, CharacterInfoItem>();
        funfacts = new Dictionary<string, FunFactItem>();
    }

    /// <summary>
    /// Creates the instance on first access; its tables stay empty until Init is called.
    /// </summary>
    public static CharacterInfoConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CharacterInfoConfig();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Character data comes from the first configured file name and fun facts from the second.
    /// </summary>
    public void Init()
    {
        ReadCharacterInfo(CharacterInfoEnums.fileNames[0]);
        ReadFunFacts(CharacterInfoEnums.fileNames[1]);                
    }

    private void ReadCharacterInfo(string conf)
    {
        characterInfos = new Dictionary<string, CharacterInfoItem>();
        var confData = GameConfig.Instance.GetConfig(conf).dict;

        if (confData != null)
        {
            // Having more than one top-level entry is only logged; reading continues with
            // whichever entry the enumerator yields first.
            if (confData.Count != 1)
            {
                MTDebug.LogError("CharacterInfoConfig::Init: Config should has only one object.");
            }
            var iter = confData.GetEnumerator();
            iter.MoveNext();
            var obj = iter.Current.Value.dict;
            if (obj.Count > 0)
            {
                // Reuses the enumerator variable for the inner dictionary, where each value is one
                // character's field dictionary.
                iter = obj.GetEnumerator();
                int index = 0;
                while (iter.MoveNext())
                {
                    // index counts records in enumeration order and becomes screenIndex, so the
                    // first record gets 0 and the third gets 2.
                    CharacterInfoItem info = new CharacterInfoItem(iter.Current.Value.dict, index);
                    // Dictionary.Add throws on a repeated characterId, which ends the read at that
                    // record.
                    characterInfos.Add(info.characterId, info);
                    characterList.Add(info);
                    index++;
                }
            }
            else
            {
                MTDebug.LogError("CharacterInfoConfig::Init: Config has no items.");
            }
        }
        else
        {
            MTDebug.LogError("CharacterInfoConfig::Init: Config is null.");
        }
    }

    private void ReadFunFacts(string conf)
    {
        funfacts = new Dictionary<string, FunFactItem>();
        var confData = GameConfig.Instance.GetConfig(conf).dict;

        if (confData != null)
        {
            if (confData.Count != 1)
            {
                MTDebug.LogError("FunFactConfig::Init: Config should has only one object.");
            }
            var iter = confData.GetEnumerator();
            iter.MoveNext();
            var obj = iter.Current.Value.dict;
            if (obj.Count > 0)
            {
                iter = obj.GetEnumerator();
                while (iter.MoveNext())
                {
                    FunFactItem fun = new FunFactItem(iter.Current.Value.dict);
                    // A repeated funFactId makes Add throw, ending the read at that record.
                    funfacts.Add(fun.funFactId, fun);
                }
            }
            else
            {
                MTDebug.LogError("FunFactConfig::Init: Config has no items.");
            }
        }
        else
        {
            MTDebug.LogError("FunFactConfig::Init: Config is null.");
        }
    }

    /// <summary>
    /// 检查人物对应的任务与任务解锁人物
    /// 检查趣事对应的任务与任务解锁趣事
    /// </summary>
    public void CheckTaskUnlock()
    {
        // Each character must name a task that exists and whose UnLockCharactors array contains
        // that character's id. Any failure is logged and the loop moves on to the next character.
        foreach (var kv in characterInfos)
        {
            var task = TaskConfig.Current.GetItem(kv.Value.taskId);
            if (task == null)
            {
                MTDebug.LogError("人物解锁人物配置错误(找不到Task)：" + kv.Key + " " + kv.Value.taskId);
                continue;
            }

            if (task.UnLockCharactors == null || task.UnLockCharactors.Length == 0)
            {
                MTDebug.LogError("人物解锁人物配置错误(Task未配置解锁)：" + kv.Key + " " + kv.Value.taskId);
                continue;
            }

            bool isUnLocked = false;
            foreach (var unlock in task.UnLockCharactors)
            {
                if (unlock == kv.Key)
                {
                    isUnLocked = true;
                    break;
                }
            }

            if (!isUnLocked)
            {
                MTDebug.LogError("人物解锁人物配置错误(Task未配置解锁)：" + kv.Key + " " + kv.Value.taskId);
            }
        }

        // Applies the same check to fun facts, using the task's UnlockFunFacts array.
        foreach (var kv in funfacts)
        {
            var task = TaskConfig.Current.GetItem(kv.Value.taskId);
            if (task == null)
            {
                MTDebug.LogError("人物解锁趣事配置错误(找不到Task)：" + kv.Key + " " + kv.Value.taskId);
                continue;
            }

            if (task.UnlockFunFacts == null || task.UnlockFunFacts.Length == 0)
            {
                MTDebug.LogError("人物解锁趣事配置错误(找不到Task)：" + kv.Key + " " + kv.Value.taskId);
                continue;
            }

            bool isUnLocked = false;
            foreach (var unlock in task.UnlockFunFacts)
            {
                if (unlock == kv.Key)
                {
                    isUnLocked = true;
                    break;
                }
            }

            if (!isUnLocked)
            {
                MTDebug.LogError("人物解锁趣事配置错误(Task未配置解锁)：" + kv.Key + " " + kv.Value.taskId);
            }
        }
    }
}

public class CharacterInfoItem
{
    public string characterId;
    public string name;
    public string fullName;
    public string relationship;
    public string biography;
    public int screenIndex;
    public string taskId;

    /// <summary>
    /// Every key is required, and a missing one makes the dictionary indexer throw. The keys are
    /// the member names of KeyCharacterInfoEnum.
    /// </summary>
    public CharacterInfoItem(Dictionary<string, MTJSONObject> v, int index)
    {
        characterId = v[KeyCharacterInfoEnum.CharacterId.ToString()].s;
        name = v[KeyCharacterInfoEnum.Name.ToString()].s;
        fullName = v[KeyCharacterInfoEnum.FullName.ToString()].s;
        relationship = v[KeyCharacterInfoEnum.Relationship.ToString()].s;
        biography = v[KeyCharacterInfoEnum.Biography.ToString()].s;
        taskId = v[KeyCharacterInfoEnum.TaskID.ToString()].s;
        screenIndex = index;
    }

    public override string ToString()
    {
        return string.Format("[CharacterInfoItem]{0}", characterId);
    }
}

public class FunFactItem
{
    public string funFactId;
    public string characterId;
    public string text;
    public string taskId;

    /// <summary>
    /// All four KeyFunFactsEnum member names must be present as keys, or the indexer throws.
    /// </summary>
    public FunFactItem(Dictionary<string, MTJSONObject> v)
    {
        funFactId = v[KeyFunFactsEnum.FunFactID.ToString()].s;
        characterId = v[KeyFunFactsEnum.CharacterID.ToString()].s;
        text = v[KeyFunFactsEnum.Text.ToString()].s;
        taskId = v[KeyFunFactsEnum.TaskID.ToString()].s;
    }
}
