/*
 * Keeps a static count of stars to return to the player after task star costs change, and shows a
 * popup that pays them out. MergeData reconciles the user's tasks with the current task config and
 * adds to the count; the count is saved and loaded under taskStarNum. Show opens the popup only
 * for a positive count, Start builds the star award from that count, and ConfirmUpdate grants it,
 * marks user data for sync and resets the count.
 */
using QuabeRex;
using QuabeRex.Utils;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskUpdateShow : PopupPanel
{
    public static TaskUpdateShow current;

    public Text contentReduce;
    public Text contentAdd;
    public Text contentModify;
    public Button btn_ok;

    public GameObject go_star;
    public Text text_starNum;

    private SystemAwardItem starAward;
    /// <summary>
    /// Static, so it outlives any popup instance until ClearData or a load resets it.
    /// </summary>
    private static int starNum = 0;

    protected override void Awake()
    {
        base.Awake();
        current = this;
    }

    void Start()
    {

        this.text_starNum.text = "X" + starNum;
        var fp = go_star.AddComponent<FlyProp>();
        // The award captures starNum now, so ConfirmUpdate can clear the count and still grant
        // this amount.
        starAward = new SystemAwardItem(SysteItemType.Star, 0, starNum);
        fp.item = starAward;

        contentReduce.gameObject.SetActive(true);
        contentAdd.gameObject.SetActive(false);
        contentModify.gameObject.SetActive(false);

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        current = null;
    }

    public static void MergeData(UserModel user, List<TaskInfo> reduceTaskList)
    {
        if (user == null)
        {
            Debug.LogError("[TaskUpdateShow][MergeData] user is null");
            return;
        }

        var dict = TaskConfig.Current.items;
        foreach (string key in dict.Keys)
        {
            var curTaskInfo = user.GetTaskInfo(key);
            var curTaskItem = dict[key];

            if (curTaskInfo.Status == TaskStatus.Finish || curTaskInfo.Status == TaskStatus.Build)
            {
                // A finished or building task stored with a different star cost adds the
                // difference and takes the config cost: stored 5, cost 3 adds 2; stored 3, cost 5
                // subtracts 2.
                if (curTaskInfo.starNum != curTaskItem.starCost)
                {
                    starNum += curTaskInfo.starNum - curTaskItem.starCost;
                    curTaskInfo.starNum = curTaskItem.starCost;
                }
            }

            // Building tasks whose config now needs no build time are finished at once and
            // recorded as the last completed task.
            if (curTaskInfo.Status == TaskStatus.Build && curTaskItem.buildTime == 0)
            {
                curTaskInfo.SetStatus(TaskStatus.Finish, true);
                user.taskLastAndNewState.LastCompleteTaskUiIndex = 0;
                user.taskLastAndNewState.LastCompleteTask = key;
                user.taskLastAndNewState.lastCompleteTaskNotNull = key;
            }
            if (curTaskInfo.Status == TaskStatus.Finish && TaskConfig.Current.IsGroupFirst(key))
            {
                var taskList = TaskConfig.Current.GetGroups(curTaskItem.groupHead);
                var lastFinish = false;

                // Walks the group from its end; once a finished task is seen, every task before it
                // is forced to Finish. With A, B, C, D and only C finished, D is skipped and A and
                // B become finished.
                for (var i = taskList.Count - 1; i >= 0; i--)
                {
                    var curTaskInfoGParent = user.GetTaskInfo(taskList[i]);
                    if (!lastFinish && curTaskInfoGParent.Status == TaskStatus.Finish)
                    {
                        lastFinish = true;
                    }

                    if (!lastFinish)
                        continue;
                    if (curTaskInfoGParent.Status != TaskStatus.Finish)
                    {
                        curTaskInfoGParent.SetStatus(TaskStatus.Finish, false);
                    }
                }
            }
        }

        // Finished or building tasks in reduceTaskList add all their stored stars.
        foreach (var taskInfo in reduceTaskList)
        {
            if (taskInfo.Status == TaskStatus.Finish || taskInfo.Status == TaskStatus.Build)
            {
                starNum = starNum + taskInfo.starNum;
            }
        }

        // Clamped only after every addition, so negative differences can cancel refunds but the
        // count never goes below zero.
        if (starNum < 0)
        {
            starNum = 0;
        }
    }

    public static void ClearData()
    {
        starNum = 0;
    }

    public static void DeserializeFromJson(UserModel user, MTJSONObject curJson)
    {
        starNum = curJson.GetInt("taskStarNum", starNum);
    }

    public static MTJSONObject SerializeToJson()
    {
        var result = MTJSONObject.CreateDict();

        result.Add("taskStarNum", starNum);

        return result;
    }

    public static void UpdateJson(ref MTJSONObject curJson, int dataVersion)
    {
        if (dataVersion == 3)
        {
            var curJsonTasksUpdate = curJson.Get("tasksUpdate");
            if (curJsonTasksUpdate != null)
            {
                curJson.Remove("tasksUpdate");
            }
        }
    }

    public static bool Show()
    {
        if (starNum > 0)
        {
            PopupPanelManager.Current.ShowTaskUpdateUI();
            return true;
        }
        return false;
    }

    public void ConfirmUpdate()
    {
        // Disabled first so a second click cannot grant the award again while the panel hides.
        btn_ok.interactable = false;
        var fp = this.go_star.GetComponent<FlyProp>();
        Singleton<GameManager>.Instance.User.GetAward(this.starAward, TrackGotSource.TaskUpdate);
        Singleton<GameManager>.Instance.MarkUserDataSyncIsDirty();
        ClearData();
        fp.Fly();
        PopupPanelManager.Current.HideTaskUpdateUI(this, PopupPanelCloseType.Close);
    }



}
