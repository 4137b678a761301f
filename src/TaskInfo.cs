/*
 * Per-user state of one task: its status, star cost and server build timestamp, loaded from and
 * saved to MTJSONObject. SetStatus is the central transition. A Build request for a task with no
 * build time becomes Finish. Finishing re-checks each task this one affects through
 * AmendmentActiveStatus, which activates or deactivates that task depending on whether all its
 * prerequisites are finished. For the current user, and with events enabled, transitions fire
 * tracking, notification, cutscene, achievement and unlock hooks plus NewTaskEvent or
 * FinishTaskEvent.
 */
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

public class TaskInfo
{
    public static string NewTaskEvent = "TaskInfoNewTask";
    public static string FinishTaskEvent = "TaskInfoFinishTask";

    private UserModel _user;
    private string _id;
	private TaskStatus _status;
    private long _sBuildTime = -1;

    public TaskInfo(UserModel user, string id)
    {
        _user = user;
        _id = id;

        TaskItem taskItem = TaskConfig.Current.GetItem(_id);
        if (taskItem != null)
        {
            // starNum starts from the config's starCost and stays 0 when the task id is not in the
            // config.
            this.starNum = taskItem.starCost;
        }
    }

    /// <summary>
    /// The status with the larger enum value wins, so a loaded status cannot move the task back.
    /// Events are off during loading, so no trackers fire.
    /// </summary>
    public void DeserializeFromJson(MTJSONObject curJson)
    {
		// 服务器相应任务数据可能会比本地任务数据旧
		SetStatus((TaskStatus)Math.Max(curJson.GetInt("status", (int)_status), (int)_status), false);

        int taskStarNum = curJson.GetInt("starNum", this.starNum);
        // Negative star counts from JSON are ignored.
        if (taskStarNum >= 0)
        {
            this.starNum = taskStarNum;
        }
        if (curJson["sBuildTime"] != null)
        {
            // The stored timestamp is passed through GetFixUTCTimestamp before it is kept.
            SBuildTime = TimeUtil.GetFixUTCTimestamp(curJson["sBuildTime"].l);
        }
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject curJson = MTJSONObject.CreateDict();
        curJson.Set("status", (int)_status);
        curJson.Set("starNum", starNum);
        // Build times of zero or below, including the -1 default, are not written.
        if (_sBuildTime > 0)
        {
            curJson.Set("sBuildTime", _sBuildTime);
        }
        return curJson;
    }

    public int starNum
    {
        get;
        set;
    }

    public string Id
    {
        get { return _id; }
    }

    public TaskStatus Status
    {
        get { return _status; }
    }

    public void SetStatus(TaskStatus value, bool triggerEvent = true)
    {
        // A Build request whose configured buildTime is 0 or less goes straight to Finish.
        if (value == TaskStatus.Build)
        {
            TaskItem buildTask = TaskConfig.Current.GetItem(_id);
            if (buildTask != null && buildTask.buildTime <= 0)
            {
                value = TaskStatus.Finish;
            }
        }
        TaskStatus lastStatus = _status;
        _status = value;
        if (_status == TaskStatus.Finish)
        {
            // 解锁被此任务锁定的任务
            List<string> effectTask = TaskConfig.Current.GetEffectItems(_id);
            if (effectTask != null)
            {
                for (int i = 0; i < effectTask.Count; i++)
                {
                    // Each dependent task re-evaluates its prerequisites, which can call SetStatus
                    // on that task in turn.
                    _user.GetTaskInfo(effectTask[i]).AmendmentActiveStatus(triggerEvent);
                }
            }
        }
        // The status is already set at this point; the side effects below run only for the current
        // user and when triggerEvent is true.
        if (triggerEvent && _user.CurrUser)
        {
            if (_status == TaskStatus.Active)
            {
                Tracker.Instance.TrackTaskActive(this.Id);
                EventManager.ExecuteEvent<string>(NewTaskEvent, this.Id);
            }
            else if (_status == TaskStatus.Build)
            {
                Tracker.Instance.TrackTaskBuild(_id);
                Singleton<NotificationManager>.Instance.NotifyTaskBuild(TaskConfig.Current.GetItem(_id).buildTime);
            }
            else if (_status == TaskStatus.Finish)
            {
                // Finishing straight from Active also reports a build, and finishing from Build
                // passes -1 to the notification manager.
                if (lastStatus == TaskStatus.Active)
                {
                    Tracker.Instance.TrackTaskBuild(_id);
                }
                else if (lastStatus == TaskStatus.Build)
                {
                    Singleton<NotificationManager>.Instance.NotifyTaskBuild(-1);
                }

                Tracker.Instance.TrackTaskFinish(this);
                if (EventCutsceneTrigger.Current != null)
                {
                    EventCutsceneTrigger.Current.OnComplete(_id);
                }
                AchievementConfig.Current.TryGotAchievementIds();


                TaskItem finish_task = TaskConfig.Current.GetItem(_id);
                if (finish_task == null)
                {
                    MTDebug.LogError("The TaskConfig is not exist! id : " + _id);
                }
                else
                {
                    GameManager.Instance.User.GetDataModel<CharacterInfoUserModel>().UnlockCharactors(finish_task.UnLockCharactors);
                    GameManager.Instance.User.GetDataModel<CharacterInfoUserModel>().UnlockFunFacts(finish_task.UnlockFunFacts);
                }

                EventManager.ExecuteEvent<string>(FinishTaskEvent, this.Id);
            }
            (QuabeRex.Singleton<GameManager>.Instance).MarkUpdateMapResouceAssetsDownloaderByCurrUser();
            // Both the map resource refresh and this property change happen for every transition
            // that passes the check above, including ones to Unactive.
            ModelBinder.OnPropChanged(ModelPropKey.UserTask.ToString(), _id);
        }
    }

    public void AmendmentActiveStatus(bool triggerEvent)
    {
        TaskItem taskItem = TaskConfig.Current.GetItem(_id);
        // Only Unactive and Active tasks are re-evaluated; Build and Finish tasks are left
        // unchanged.
        if (((this.Status != TaskStatus.Unactive) && (this.Status != TaskStatus.Active)) || taskItem == null) { return; }
        List<string> lockFor = taskItem.activeTaskArr;
        bool valid = true;
        // An empty prerequisite list counts as valid, so such a task becomes Active.
        for (int i = 0; i < lockFor.Count; i++)
        {
            if (_user.GetTaskInfo(lockFor[i]).Status != TaskStatus.Finish)
            {
                valid = false;
                break;
            }
        }

        if (valid)
        {
            if (this.Status == TaskStatus.Unactive)
            {
                SetStatus(TaskStatus.Active, triggerEvent);
            }
        }
        else
        {
            if (this.Status == TaskStatus.Active)
            {
                SetStatus(TaskStatus.Unactive, triggerEvent);
            }
        }
    }

    public long SBuildTime
    {
        get { return _sBuildTime; }
        set { _sBuildTime = value; }
    }

    public override string ToString()
    {
        return string.Format("[TaskInfo: Id={0}, TaskStatus={1}, sBuildTime={2}]",_id , _status,_sBuildTime );
    }
}
