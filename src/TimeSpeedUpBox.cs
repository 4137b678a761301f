/*
 * Popup that shows the remaining build time of one task and lets the player finish it early for
 * cash, or at no cost for tasks marked buildFree. Each show loads the task from the key passed in
 * the popup data, and Update recomputes the countdown and price every frame while the task is
 * building. Finishing records the OK close type, and the build cutscene plays only once the hide
 * effect ends with that type.
 */
using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

public class TimeSpeedUpBox : PopupPanel
{
    public GameObject buildingView;
    public GameObject finishedView;
    public Text countDownText;
    public Text costText;
    public GameObject costTextFree;

    public CharacterUISpine charactorIcon;

    private PopupPanelCloseType _closeType;

    private int _buildCost;
    private TaskItem _taskItem;
    private TaskInfo _taskInfo;
    private long _leftTime;
    private bool _playHammerSound;

    [SerializeField]AdsButtonBuildSpeedUp _adsButton;


    public override bool CanEscape()
    {
        if (!TutorManager.isTutorAct())
        {
            OnClose();
            return true;
        }
        else
            return false;
    }

    protected override void OnShowEffectStart()
    {
        var key = _popupPanelAnimInfo.data as string;
        // Reset on every show so a previous OK close does not replay the cutscene.
        _closeType = PopupPanelCloseType.Close;
        _taskInfo = MapManager.Current.User.GetTaskInfo(key);
        _taskItem = TaskConfig.Current.GetItem(key);
        _adsButton.taskInfo = _taskInfo;
        _adsButton.CheckVisibleAndSetActive(true);

        var strCharactorIcon = _taskItem.buildIcon;
        charactorIcon.UpdateView(strCharactorIcon, "still", false);
        
        UpdateView();
        // PlayShowEffectSound reads this flag to play the hammering sound instead of the default
        // show sound.
        _playHammerSound = strCharactorIcon.StartsWith("C5");

        base.OnShowEffectStart();
    }

    protected override void PlayShowEffectSound()
    {
        if (_playHammerSound)
        {
            SoundManager.Instance.Hammering();
        }
        else
        {
            base.PlayShowEffectSound();
        }
    }

    protected override void OnHideEffectDone()
    {
        if (_closeType == PopupPanelCloseType.OK)
        {
            CutsceneManager.Current.Play(_taskItem.eBuildCutsceneId, CutsceneStartType.Task, true);
        }
        base.OnHideEffectDone();
    }

    public void OnSpeedUp()
    {
        // Clicks during the show or hide animation are ignored.
        if (IsShowOrHide()) return;

        if (_taskInfo.Status == TaskStatus.Build)
        {
            var user = Singleton<GameManager>.Instance.User;

            if (_taskItem.buildFree)
            {
                _taskInfo.SetStatus(TaskStatus.Finish);
                HidePanel(PopupPanelCloseType.OK);
            }
            else
            {
                // Too little cash opens the diamond shop and hides through the manager with Goto,
                // leaving _closeType as Close, so no cutscene plays. A cost of zero on a non-free
                // build matches neither branch.
                if (_buildCost > user.Cash)
                {
                    PopupPanelManager.Current.ShowDiamondShopBox(new DiamondShopBoxInfo(PaySourceVia.SpeedUp, _taskInfo.Id, typeof(TimeSpeedUpBox)));
                    PopupPanelManager.Current.HideTimeSpeedUpBox(this, PopupPanelCloseType.Goto);
                }
                else if (_buildCost > 0)
                {
                    user.ReduceCash(_buildCost, UseCashSourceType.BuildingSpeedUp, _taskInfo.Id);
                    _taskInfo.SetStatus(TaskStatus.Finish);
                    HidePanel(PopupPanelCloseType.OK);
                }
            }
        }
        else
        {
            OnClose();
        }
    }

    public void OnClose()
    {
        if (IsShowOrHide()) return;

        HidePanel(PopupPanelCloseType.Close);
    }

    private void HidePanel(PopupPanelCloseType type)
    {
        _closeType = type;
        PopupPanelManager.Current.HideTimeSpeedUpBox(this, _closeType);
    }

    private void UpdateView()
    {
        // Remaining time is start plus duration minus now: started at 1000, build time 300, now
        // 1200 leaves 100.
        _leftTime = _taskInfo.SBuildTime + _taskItem.buildTime - QuabeRex.Utils.TimeUtil.GetUTCTimestamp();
        if (_leftTime > 0 || _taskItem.buildFree)
        {
            buildingView.SetActive(true);
            finishedView.SetActive(false);
            if (_taskItem.buildFree)
            {
                costTextFree.SetActive(true);
                costText.gameObject.SetActive(false);
                _adsButton.gameObject.SetActive(false);
            }
            else
            {
                costTextFree.SetActive(false);
                costText.gameObject.SetActive(true);
                // The price follows the remaining time, so it is recomputed on each call as the
                // countdown falls.
                _buildCost = CommonConfig.GetBuildTimeCost(_leftTime);
                costText.text = _buildCost.ToString();
            }
            // Clamped at zero for free builds whose time has already run out.
            countDownText.text = QuabeRex.Utils.StringUtil.FormatTime((int)System.Math.Max(0, _leftTime));
        }
        else
        {
            buildingView.SetActive(false);
            finishedView.SetActive(true);
            _adsButton.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // _taskInfo is null until the first show, and once the task leaves Build the view stops
        // updating.
        if (_taskInfo != null && _taskInfo.Status == TaskStatus.Build)
        {
            UpdateView();
        }
    }
}
