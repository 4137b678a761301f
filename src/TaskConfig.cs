/*
 * Loads the task table from the TaskConfig game config into a lazily created singleton. It builds
 * three lookups: tasks by id, group chains keyed by their head task, and, for each id named in a
 * task's active list, the tasks naming it. Init must run before the getters return data, and each
 * call rebuilds everything. Group order comes from groupPre links pointing from a task to its
 * predecessor; after all tasks load, each chain is walked from its head to set every member's head
 * and index. CheckCharacterConfig cross-checks unlock lists against the character config and only
 * logs errors.
 */
using UnityEngine;
using System.Collections.Generic;

using QuabeRex.Utils;

public class TaskConfig {
    /// <summary>
    /// Tasks by id. A task whose first active entry is PendingEditing or Obsolete is never added.
    /// </summary>
    public Dictionary<string, TaskItem> items = new Dictionary<string, TaskItem>();
    /// <summary>
    /// Maps each chain head id to its member ids in chain order, with the head first at index 0.
    /// </summary>
    private Dictionary<string, List<string>> _groups = new Dictionary<string, List<string>>();
    /// <summary>
    /// Maps an id found in some task's active list to every task that lists it, in load order.
    /// </summary>
    private Dictionary<string, List<string>> _effectItems = new Dictionary<string, List<string>>();
    private TaskConfig() {
    }
    
    private static TaskConfig  _instance;
    /// <summary>
    /// Created on first access. The private constructor keeps every caller on this one instance.
    /// </summary>
    public static TaskConfig Current {
        get {
            if (_instance == null) {
                _instance = new TaskConfig();
            }
            return _instance;
        }
    }
    public TaskItem GetItem(string key) {
        if (items.ContainsKey(key))
            return items[key];
        return null;
    }
    public List<string> GetGroups(string key) {
        if (_groups.ContainsKey(key))
            return _groups[key];
        return null;
    }
    public bool IsInGroup(string key) {
        TaskItem item = GetItem(key);
        return !(item == null || item.groupIndex == -1);
    }
    public bool IsGroupFirst(string key) {
        return IsInGroup(key) && GetItem(key).groupIndex == 0;
    }
    /// <summary>
    /// Compares the index with the size of the head's chain. For a chain A, B, C, only C, at index
    /// 2 of 3, is last.
    /// </summary>
    public bool IsGroupLast(string key) {
        return IsInGroup(key) && GetItem(key).groupIndex == Current.GetGroups(GetItem(key).groupHead).Count - 1;
    }
    public List<string> GetEffectItems(string key) {
        if (_effectItems.ContainsKey(key))
            return _effectItems[key];
        return null;
    }
    
    /// <summary>
    /// Clearing first lets Init run again to reload without stale entries or duplicate keys, which
    /// Dictionary.Add would reject.
    /// </summary>
    public void Init() {
        items.Clear();
        _groups.Clear();
        _effectItems.Clear();
        string cfgName = "TaskConfig";
        Dictionary<string, MTJSONObject> configData = null;
        configData = GameConfig.GetConfigCompeleteScene(cfgName);
        if (configData != null) {
            // Only the first top-level entry is read, even when more exist. Its dict holds one
            // node per task id.
            if (configData.Count != 1)
                Debug.LogError("[TaskConfig] Init TaskConfig should has only one object.");
            Dictionary<string, MTJSONObject>.Enumerator configDataEnumerator = configData.GetEnumerator();
            configDataEnumerator.MoveNext();
            Dictionary<string, MTJSONObject> datas = configDataEnumerator.Current.Value.dict;

            if (datas.Count > 0) {
                configDataEnumerator = datas.GetEnumerator();
                HashSet<string> removeGroupHeadSet = new HashSet<string>();
                Dictionary<string, string> hasPreSet = new Dictionary<string, string>();

                while (configDataEnumerator.MoveNext()) {
                    string taskId = configDataEnumerator.Current.Key;
                    MTJSONObject dataNode = configDataEnumerator.Current.Value;
                    // Only the first active entry can mark a task as PendingEditing or Obsolete.
                    // Such a task is skipped entirely, so it gets no item, group link or effect
                    // entry.
                    if (dataNode["active"].count > 0) {
                        string activeTag = dataNode["active"].Get(0).s;
                        if (activeTag == "PendingEditing")
                            continue;
                        else if (activeTag == "Obsolete")
                            continue;
                    }
                    TaskItem item = new TaskItem(taskId);
                    string groupPre = dataNode.GetString("groupPre", string.Empty);
                    // groupPre names the task before this one. hasPreSet stores that link forward,
                    // from predecessor to successor, and removeGroupHeadSet collects tasks that
                    // have a predecessor and so cannot head a chain.
                    if (groupPre.Length > 0) {
                        if (hasPreSet.ContainsKey(groupPre)) {
                            Debug.LogError("[TaskConfig] Init TaskConfig more than one groupPre = " + groupPre);
                        }
                        hasPreSet.Add(groupPre, taskId);
                        removeGroupHeadSet.Add(taskId);
                        // This task may already have been added as a head when its own successor
                        // was read first. Since it has a predecessor, it is dropped again.
                        if (_groups.ContainsKey(taskId))
                            _groups.Remove(taskId);
                        // The predecessor becomes a provisional head unless it was already seen
                        // with a predecessor of its own. With C after B after A, either load order
                        // leaves only A as a key.
                        if (!removeGroupHeadSet.Contains(groupPre)) {
                            _groups.Add(groupPre, new List<string>());
                        }
                    }
                    item.icon = dataNode.GetString("icon", string.Empty);
                    // Icons outside Common/ are prefixed with the area id. For example, icon house
                    // in area A1 becomes A1/house, or /house when areaId is absent.
                    if (!item.icon.StartsWith("Common/")) {
                        item.icon = dataNode.GetString("areaId", string.Empty) + "/" + item.icon;
                    }
                    item.starCost = dataNode.GetInt("star", 0);
                    item.buildTime = dataNode.GetInt("buildTime", 0);
                    item.buildFree = dataNode.GetBool("buildFree", false);
                    item.sBuildCutsceneId = dataNode.GetString("sBuildCSID", string.Empty);
                    item.eBuildCutsceneId = dataNode.GetString("eBuildCSID", string.Empty);

                    // Each active entry is stored on the item and also added to the reverse lookup
                    // under that entry's id.
                    for (int i = 0, imax = dataNode["active"].count; i < imax; ++i) {
                        string effectItemId = dataNode["active"].Get(i).s;
                        List<string> effectItemList = null;
                        if (!_effectItems.TryGetValue(effectItemId, out effectItemList)) {
                            effectItemList = new List<string>();
                            _effectItems.Add(effectItemId, effectItemList);
                        }
                        effectItemList.Add(taskId);
                        item.activeTaskArr.Add(effectItemId);
                    }
                    item.buildIcon = dataNode.GetString("buildIcon", string.Empty);   
                    item.areaId = dataNode.GetString("areaId", string.Empty);
                    // The unlock character, fun fact and finish mail lists are copied into arrays
                    // sized to the config lists.
                    List<MTJSONObject> UnLockDataItems = dataNode["unLockCharactor"].list;
                    item.UnLockCharactors = new string[UnLockDataItems.Count];
                    for (int i = 0; i < UnLockDataItems.Count; i++) {
                        string characterId = UnLockDataItems[i].s;
                        item.UnLockCharactors[i] = characterId;
                    }

                    List<MTJSONObject> unlockFunFacts = dataNode["unLockFunFact"].list;
                    item.UnlockFunFacts = new string[unlockFunFacts.Count];
                    for (int i = 0; i < unlockFunFacts.Count; i++) {
                        string funFactId = unlockFunFacts[i].s;
                        item.UnlockFunFacts[i] = funFactId;
                    }

                    List<MTJSONObject> builddataItems = dataNode.Get("localMailWhenFinish").list;
                    item.localMailWhenFinish = new string[builddataItems.Count];
                    for (int i = 0; i < builddataItems.Count; i++) {
                        string mail = builddataItems[i].s;
                        item.localMailWhenFinish[i] = mail;
                    }

                    // Start and end build cutscene ids are registered with the task's area id;
                    // empty ids are skipped.
                    if (!string.IsNullOrEmpty(item.sBuildCutsceneId)) {
                        CutsceneManager.AddTaskCutsceneNamePathMap(item.sBuildCutsceneId, item.areaId);
                    }
                    if (!string.IsNullOrEmpty(item.eBuildCutsceneId)) {
                        CutsceneManager.AddTaskCutsceneNamePathMap(item.eBuildCutsceneId, item.areaId);
                    }

                    items.Add(taskId, item);
                }
                
                // Each head's chain is followed through hasPreSet, giving the head index 0 and
                // each successor one more. The final SetGroup covers the tail, which has no
                // successor entry.
                var enumerator = _groups.GetEnumerator();
                while (enumerator.MoveNext()) {
                    string head = enumerator.Current.Key;
                    string currId = head;
                    int currIndex = 0;
                    while (hasPreSet.ContainsKey(currId)) {
                        SetGroup(head, currId, currIndex);
                        currId = hasPreSet[currId];
                        currIndex++;
                    }
                    SetGroup(head, currId, currIndex);
                }
            } else {
                Debug.LogError("[TaskConfig] Init TaskConfig has no items.");
            }
        } else {
            Debug.LogError("[TaskConfig] Init TaskConfig is null");
        }
        
    }
    public void DebugInfo() {
        var enumerator = items.GetEnumerator();
        while (enumerator.MoveNext()){
        }
    }

    /// <summary>
    /// Adds currId to the head's list, stamps its head and index, and returns true. A task that
    /// already has a head is only logged and returns false. So is an id with no loaded task, such
    /// as a head that was skipped.
    /// </summary>
    private bool SetGroup(string head, string currId, int currIndex) {
        TaskItem item;
        if (items.TryGetValue(currId, out item)) {
            if (item.groupHead.Length > 0) {
                Debug.LogError("[TaskConfig] SetItemGroupIndex no group currId = " + currId + ", head = "+head+
                    ", currIndex = "+currIndex + ", item.groupIndex = "+item.groupIndex + 
                    ", item.groupHead = "+item.groupHead);
            }
            else {
                _groups[head].Add(item.id);
                item.groupHead = head;
                item.groupIndex = currIndex;
                return true;
            }
        } else {
            Debug.LogError("[TaskConfig] SetItemGroupIndex no group currId = " + currId + ", head = " + head + 
                ", currIndex = " + currIndex);
        }
        return false;
    }

    /// <summary>
    /// Logs, without stopping, each character or fun fact unlocked by more than one task. It also
    /// logs each one whose character config entry is missing or names a different task.
    /// </summary>
    public void CheckCharacterConfig() {
        HashSet<string> HasShowCharacters = new HashSet<string>();
        HashSet<string> HasShowFunFacts = new HashSet<string>();
        foreach (var kv in items) {
            if (kv.Value.UnLockCharactors != null && kv.Value.UnLockCharactors.Length > 0) {
                foreach (var characterId in kv.Value.UnLockCharactors) {
                    // A repeated character id is reported only as a duplicate; its config match is
                    // checked on first sight only.
                    if (HasShowCharacters.Contains(characterId)) {
                        MTDebug.LogError("角色解锁重复配置：" + characterId);
                    } else {
                        HasShowCharacters.Add(characterId);
                        CharacterInfoItem CharacterItem = null;
                        CharacterInfoConfig.Current.characterInfos.TryGetValue(characterId, out CharacterItem);
                        if (CharacterItem == null || CharacterItem.taskId != kv.Key) {
                            MTDebug.LogError("角色解锁配置错误：" + characterId + " " + (CharacterItem == null ? "null" : CharacterItem.taskId) + " " + kv.Key);
                        }
                    }
                }
            }
            if (kv.Value.UnlockFunFacts != null && kv.Value.UnlockFunFacts.Length > 0) {
                foreach (var funfact in kv.Value.UnlockFunFacts) {
                    if (HasShowFunFacts.Contains(funfact)) {
                        MTDebug.LogError("角色趣事解锁重复配置：" + funfact);
                    } else {
                        FunFactItem item = null;
                        CharacterInfoConfig.Current.funfacts.TryGetValue(funfact, out item);
                        if (item == null || item.taskId != kv.Key) {
                            MTDebug.LogError("角色趣事解锁配置错误：" + funfact + " " + (item == null ? "null" : item.taskId) + " " + kv.Key);
                        }
                        HasShowFunFacts.Add(funfact);
                    }
                }
            }
        }
    }
}
