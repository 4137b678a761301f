/*
 * Shows a construction marker for the task whose id is the GameObject's name. It displays a
 * countdown while building and a finished badge once done, and clicking it either opens a speed-up
 * box or completes the task. Awake subscribes to overlay, environment, task and camera-zoom events
 * that re-run UpdateActive or rescale the marker, and OnDestroy removes those subscriptions.
 * Update refreshes the countdown while building is shown.
 */
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex;
using UnityEngine.UI;

public class MapBuildingInfoObject : MonoBehaviour
{
    public string id;

    public GameObject finished;
    public GameObject building;

    public static float minScale = 1.0f;
    public static float maxScale = 2.0f;

    void Awake()
    {
        id = this.gameObject.name;

        EventTriggerListener eventTrigger = EventTriggerListener.Get(this.gameObject);

        eventTrigger.onClick += OnClick;

        // Subscribing in Awake rather than OnEnable keeps the handlers live while UpdateActive has
        // the object deactivated, so a later event can show it again.
        EventManager.RegisterEvent(UIBoxOverlay.UIBoxOverlayInfoChangedEvent, OnUIBoxOverlayInfoChangedEvent);
        EventManager.RegisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);

        ModelBinder.BindProp(ModelPropKey.UserTask.ToString(), OnUserTaskChanged);
        EventManager.RegisterEvent(MapCamera.OrthographicUpdateEvent, OnOrthographicUpdate);

        UpdateActive();
    }
    // Update is called once per frame
    void Update()
    {
        if (building.activeSelf)
        {
            UpdateView();
        }
    }

    void OnDestroy()
    {
        EventManager.UnregisterEvent(UIBoxOverlay.UIBoxOverlayInfoChangedEvent, OnUIBoxOverlayInfoChangedEvent);
        EventManager.UnregisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
        ModelBinder.UnbindProp(ModelPropKey.UserTask.ToString(), OnUserTaskChanged);
        EventManager.UnregisterEvent(MapCamera.OrthographicUpdateEvent, OnOrthographicUpdate);
    }

    public void OnOrthographicUpdate()
    {
        // Scale runs linearly from minScale to maxScale with the camera's orthographic size
        // percent. At 0.5 with the defaults 1 and 2, the scale is 1.5.
        transform.localScale = Vector3.one * (((maxScale - minScale) * MapManager.Current.mapCamera.CurrOrthographicSizePercent() + minScale));
    }

    public void OnHopEnvStatusChanged(HopEnvStatus status)
    {
        UpdateActive();
    }

    public void OnUIBoxOverlayInfoChangedEvent()
    {
        UpdateActive();
    }

    public void OnUserTaskChanged(object value)
    {
        UpdateActive();
    }

    private void UpdateActive()
    {
        // A non-normal environment status or an open overlay box hides the marker regardless of
        // task state.
        if(HopEnvController.Current.Status != HopEnvStatus.Normal || UIBoxOverlay.HasBox())
        {
            gameObject.SetActive(false);
            return;
        }
        TaskInfo taskInfo = MapManager.Current.User.GetTaskInfo(this.id);

        TaskItem ti = TaskConfig.Current.GetItem(id);
        if (ti != null && taskInfo.Status == TaskStatus.Build)
        {
            this.gameObject.SetActive(true);
            UpdateView();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void UpdateView()
    {
        TaskInfo taskInfo = MapManager.Current.User.GetTaskInfo(this.id);
        TaskItem ti = TaskConfig.Current.GetItem(id);
        if (ti != null && taskInfo.Status == TaskStatus.Build)
        {            
            // Remaining seconds are start plus duration minus now. A task started at 1000 with
            // buildTime 600 has change 300 at time 1300, and the countdown shows 300 seconds.
            long change = taskInfo.SBuildTime + ti.buildTime - TimeUtil.GetUTCTimestamp();
            // buildFree keeps the countdown visible after time runs out, with the text clamped at
            // zero.
            building.SetActive(change > 0 || ti.buildFree);
            finished.SetActive(!building.gameObject.activeSelf);
            if (building.activeSelf)
            {
                building.GetComponentInChildren<Text>().text = StringUtil.FormatTime(System.Math.Max(0, (int)change));
            }
        }
    }

    private void OnClick(GameObject obj)
    {
        if(CutsceneManager.Current != null && CutsceneManager.Current.Has(CutsceneStartType.Block))
        {
            return;
        }
        if (MapManager.Current.IsSelfMap())
        {
            if (building.activeSelf)
            {
                PopupPanelManager.Current.ShowTimeSpeedUpBox(id);
            }
            else
            {
                // Clicking the finished badge marks the task as Finish and plays its completion
                // cutscene.
                TaskInfo taskInfo = MapManager.Current.User.GetTaskInfo(this.id);
                taskInfo.SetStatus(TaskStatus.Finish);
                CutsceneManager.Current.Play(TaskConfig.Current.GetItem(id).eBuildCutsceneId, CutsceneStartType.Task);
            }
        }
    }
}
