using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// One active task of the task list: its button pays the task's stars and starts the build, back
/// on the map.
/// </summary>
public class MapUITaskItem : MonoBehaviour
{
    public string taskKey;

    public void OnButtonClick()
    {
        UserModel user = GameManager.Instance.User;
        TaskInfo taskInfo = user.GetTaskInfo(taskKey);
        TaskItem taskItem = TaskConfig.Current.GetItem(taskKey);
        if (taskItem == null || taskInfo.Status != TaskStatus.Active)
            return;
        // Without the stars, the next level's start box is offered instead.
        if (user.StarInfo.Star < taskInfo.starNum)
        {
            PopupPanelManager.Current.ShowStartBox(MapUINormal.GetPlayLevelID(), PopupPanelWayType.Normal, ShowStartBoxReason.fromTask);
            return;
        }
        user.StarInfo.ReduceStar(taskInfo.starNum, UseStarSourceType.Task);
        taskInfo.SBuildTime = TimeUtil.GetUTCTimestamp();
        taskInfo.SetStatus(TaskStatus.Build);
        user.NewTaskAvailable = user.GetTasks(TaskStatus.Active).Count > 0;

        // A task without build time is finished now and plays its end cutscene; one with build
        // time plays its start cutscene and waits for its MapBuildingInfoObject.
        string cutscene = taskInfo.Status == TaskStatus.Finish ? taskItem.eBuildCutsceneId : taskItem.sBuildCutsceneId;
        MapUIBase panel = GetComponentInParent<MapUIBase>();
        if (panel != null)
        {
            panel.Hide(HopEnvStatus.Normal, cutscene, CutsceneStartType.Task);
        }
        else
        {
            HopEnvController.Current.Status = HopEnvStatus.Normal;
            CutsceneManager.Current.Play(cutscene, CutsceneStartType.Task, true);
        }
    }
}
