/*
 * Remembers the last completed task and the tasks it newly unlocked. Setting LastCompleteTask to a
 * non-empty key rebuilds the unlocked list from the task config and the user's current task
 * statuses. SerializeToJson does not write that list; it is derived again on load through the
 * setter. DeserializeFromJson then checks the loaded keys against the task config and resets
 * everything when the last task is empty or any key is unknown.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

public class TaskLastAndNewState
{
    private UserModel user;
    /// <summary>
    /// Public and kept across ClearTaskLastAndNewState; only Reset, or a load that fails
    /// validation, clears it.
    /// </summary>
    public string lastCompleteTaskNotNull = string.Empty;
    private string _lastCompleteTask = string.Empty;

    private int _lastCompleteTaskUiIndex = -1;

    private List<string> _newUnLockedTask = new List<string>();

    public TaskLastAndNewState(UserModel user)
    {
        this.user = user;
    }
    /// <summary>
    /// The LastCompleteTask setter leaves the list untouched for an empty value, so the list is
    /// cleared explicitly afterwards.
    /// </summary>
    public void ClearTaskLastAndNewState()
    {
        LastCompleteTaskUiIndex = -1;
        LastCompleteTask = string.Empty;
        _newUnLockedTask.Clear();
    }

    public TaskLastAndNewState Copy()
    {
        // The initializer writes the private fields directly and bypasses the setter, so the
        // unlocked list is copied as is, not rebuilt. The list is a new List, so the copy and the
        // original can change independently, while user is shared.
        return new TaskLastAndNewState(user)
        {
            _lastCompleteTask = LastCompleteTask,
            _newUnLockedTask = new List<string>(_newUnLockedTask),
            _lastCompleteTaskUiIndex = LastCompleteTaskUiIndex,
        };
    }

    public int LastCompleteTaskUiIndex { get { return _lastCompleteTaskUiIndex; } set { _lastCompleteTaskUiIndex = value; } }

    public string LastCompleteTask
    {
        get
        {
            return _lastCompleteTask;
        }
        set
        {
            _lastCompleteTask = value;
            // An empty key is stored but keeps the previous unlocked list.
            if (string.IsNullOrEmpty(_lastCompleteTask))
            {
                return;
            }
            _newUnLockedTask.Clear();
            List<string> items = TaskConfig.Current.GetEffectItems(_lastCompleteTask);
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    TaskInfo info = user.GetTaskInfo(items[i]);
                    // Only effect items whose status is Active or Build count as newly unlocked.
                    if (info.Status == TaskStatus.Active || info.Status == TaskStatus.Build)
                    {
                        AddNewUnlockedTask(items[i]);
                    }
                }
            }
        }
    }

    public List<string> NewUnlockedTask
    {
        get
        {
            return _newUnLockedTask;
        }
    }

    public bool WillHasAnimation()
    {
        // Returns true as soon as one non-null key is either outside every group or the first of
        // its group. Grouped tasks that are not first never make it true.
        foreach (string key in _newUnLockedTask)
        {
            if (key == null)
            {
                continue;
            }

            if (!TaskConfig.Current.IsInGroup(key))
            {
                return true;
            }

            if (TaskConfig.Current.IsGroupFirst(key))
            {
                return true;
            }
        }

        return false;
    }

    public void AddNewUnlockedTask(string taskKey)
    {
        _newUnLockedTask.Add(taskKey);
    }

    public void DeserializeFromJson(MTJSONObject curJson, UserDataDeserializeType type)
    {
        if (type == UserDataDeserializeType.ServerOverride)
        {
            // 这里服务器前端不一样，所以，就不确定服务器回来的数据是什么样子了，所以要重置一下
            Reset();
            return;
        }
        if (curJson == null)
        {
            return;
        }
        // Assigning through the property rebuilds the unlocked list from the user's current task
        // state.
        LastCompleteTask = curJson.GetString("lastCompleteTask", _lastCompleteTask);
        LastCompleteTaskUiIndex = curJson.GetInt("lastCompleteTaskUiIndex", _lastCompleteTaskUiIndex);
        lastCompleteTaskNotNull = curJson.GetString("lastCompleteTaskNotNull", lastCompleteTaskNotNull);
        // When the key is missing or empty, this field falls back to the loaded last task.
        if (string.IsNullOrEmpty(lastCompleteTaskNotNull)) {
            lastCompleteTaskNotNull = LastCompleteTask;
        }
        // 必须放在Deserialize最后
        if (string.IsNullOrEmpty(_lastCompleteTask))
        {
            Reset();
            return;
        }
        // Every key must still exist in the task config; one missing entry discards the whole
        // state.
        TaskItem taskItem = TaskConfig.Current.GetItem(_lastCompleteTask);
        if (taskItem == null)
        {
            Reset();
            return;
        }
        foreach (var taskKey in _newUnLockedTask)
        {
            taskItem = TaskConfig.Current.GetItem(taskKey);
            if (taskItem == null)
            {
                Reset();
                return;
            }
        }
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject js = MTJSONObject.CreateDict();

        js.Set("lastCompleteTask", _lastCompleteTask);
        js.Set("lastCompleteTaskUiIndex", _lastCompleteTaskUiIndex);
        js.Set("lastCompleteTaskNotNull", lastCompleteTaskNotNull);

        return js;
    }

    /// <summary>
    /// Clears the fields directly without going through the setter. It also clears
    /// lastCompleteTaskNotNull, which ClearTaskLastAndNewState keeps.
    /// </summary>
    public void Reset()
    {
        _lastCompleteTask = string.Empty;
        lastCompleteTaskNotNull = string.Empty;
        _lastCompleteTaskUiIndex = -1;
        _newUnLockedTask.Clear();
    }
}
