using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// Plays the cutscenes bound to task events when a task completes.
/// </summary>
public class EventCutsceneTrigger : MonoBehaviour
{
    public static EventCutsceneTrigger Current { get; private set; }

    void Awake()
    {
        Current = this;
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    /// <summary>
    /// Plays each event (its id is the cutscene) whose conditions name this task and are all
    /// finished now.
    /// </summary>
    public void OnComplete(string taskId)
    {
        UserModel user = GameManager.Instance.User;
        foreach (KeyValuePair<string, MTJSONObject> item in EventConfig.Current.Items)
        {
            MTJSONObject conditions = item.Value[KeyEventConfigEnum.conditions.ToString()];
            if (conditions == null)
                continue;
            bool named = false;
            bool finished = true;
            for (int i = 0; i < conditions.count; i++)
            {
                string task = conditions.Get(i).s;
                named |= task == taskId;
                finished &= user.GetTaskInfo(task).Status == TaskStatus.Finish;
            }
            if (named && finished)
                CutsceneManager.Current.Play(item.Key, CutsceneStartType.Task, true);
        }
    }
}
