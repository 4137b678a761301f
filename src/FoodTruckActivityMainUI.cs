/*
 * Popup panel for the food truck event: it shows progress as a bar offset, gift box states and an
 * ice cream pose chosen by the food count, a countdown, and buttons to close or start a level. The
 * user model is read once in Awake and reused by the show step and the per-frame updates. While
 * shown, the panel listens for the activity close event and hides itself when this activity ends;
 * the listener is removed when the hide effect starts. Each show, close and play is reported to
 * the tracker with the activity id and the open type.
 */
using UnityEngine;
using UnityEngine.UI;

using QuabeRex;
using Spine.Unity;

public class FoodTruckActivityMainUI : PopupPanel
{
    public RectTransform progressBar;
    public Text timeLabel;
    public GameObject[] giftBoxIcons;
    public SkeletonGraphic characterSpine;
    public SkeletonGraphic icecreamSpine;
    
    /// <summary>
    /// One Y offset per food count from 0 to 15, the range the user model keeps; 0 gives -390 and
    /// 15 gives 0.
    /// </summary>
    private int[] progressBarPosesY = new int[] 
    {
        -390, -328, -310, -288, -270, -234, -216, -198, -181, -147, -124, -100, -81, -59, -41, 0
    };

    double _lastTimeLeft;
    FoodTruckActivityUserModel _userModel;

    protected override void Awake()
    {
        base.Awake();
        var controller = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_FoodTruck_A, false);

        _userModel = (FoodTruckActivityUserModel)controller.GetUserModel();
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();

        EventManager.RegisterEvent<ActivityType>("ActivityManagerActivityCloseEvent", OnActivityClosed);

        var foodCount = _userModel.foodCount;
        // A food count of 5 puts the bar at Y -234. The icons below form pairs for four gifts with
        // thresholds 2, 5, 9 and 15: the even index is activated below a gift's threshold and the
        // odd one at or above it, so a count of 7 activates 1, 3, 4 and 6. Icons are only switched
        // on here, never off.
        progressBar.anchoredPosition = new Vector2(0f, progressBarPosesY[foodCount]); 

        // 刷新gift状态
        if (foodCount >= 15)
        {
            giftBoxIcons[1].SetActive(true);
            giftBoxIcons[3].SetActive(true);
            giftBoxIcons[5].SetActive(true);
            giftBoxIcons[7].SetActive(true);
        }
        else
        if (foodCount >= 9)
        {
            giftBoxIcons[1].SetActive(true);
            giftBoxIcons[3].SetActive(true);
            giftBoxIcons[5].SetActive(true);
            giftBoxIcons[6].SetActive(true);
        }
        else
        if (foodCount >= 5)
        {
            giftBoxIcons[1].SetActive(true);
            giftBoxIcons[3].SetActive(true);
            giftBoxIcons[4].SetActive(true);
            giftBoxIcons[6].SetActive(true);
        }
        else
        if (foodCount >= 2)
        {
            giftBoxIcons[1].SetActive(true);
            giftBoxIcons[2].SetActive(true);
            giftBoxIcons[4].SetActive(true);
            giftBoxIcons[6].SetActive(true);
        }
        else
        {
            giftBoxIcons[0].SetActive(true);
            giftBoxIcons[2].SetActive(true);
            giftBoxIcons[4].SetActive(true);
            giftBoxIcons[6].SetActive(true);
        }

        // The pose name carries the count, e.g. "still_7", and plays once without looping.
        icecreamSpine.AnimationState.SetAnimation(0, "still_" + foodCount, false);

        // 恢复成待机动画
        characterSpine.AnimationState.SetAnimation(0, "moren_2", false);
        // Queued after "moren_2" with no delay, so "moren_1" loops once the first ends.
        characterSpine.AnimationState.AddAnimation(0, "moren_1", true, 0f);

        // The open type is DirectOpen when the panel was shown with anim info data, and
        // FromEntrance otherwise.
        Tracker.Instance.TrackIceTruckPanel(
            QuabeRex.Singleton<ActivityManager>.Instance
                .GetController(ActivityType.DailyEvent_FoodTruck_A, false).GetConfig().Id, 
            TrackFoodTruckPanelActionType.Show, 
            _popupPanelAnimInfo.data != null ?
        TrackFoodTruckPanelOpenType.DirectOpen :
        TrackFoodTruckPanelOpenType.FromEntrance);
    }

    void Update()
    {
        // Redraws only when the remaining time changes; the int cast drops the fraction.
        if (_lastTimeLeft != _userModel.timeLeft)
        {
            timeLabel.text = UserInfo.FormatUnlimitedTime((int)_userModel.timeLeft);
            _lastTimeLeft = _userModel.timeLeft;
        }
    }

    protected override void OnHideEffectStart()
    {
        base.OnHideEffectStart();

        EventManager.UnregisterEvent<ActivityType>("ActivityManagerActivityCloseEvent", OnActivityClosed);
    }

    void OnActivityClosed(ActivityType type)
    {
        // Acts only for this activity, and only when the panel is visible and not already hiding,
        // so a close event during the hide effect does nothing.
        if (type == ActivityType.DailyEvent_FoodTruck_A && gameObject.activeInHierarchy && !IsHide())
        {
            PopupPanelManager.Current.HideFoodTruckActivityMainUI(this);
        }
    }

    public void ClosePanel()
    {
        Tracker.Instance.TrackIceTruckPanel(
            QuabeRex.Singleton<ActivityManager>.Instance
                .GetController(ActivityType.DailyEvent_FoodTruck_A, false).GetConfig().Id,
            TrackFoodTruckPanelActionType.Hide,
            _popupPanelAnimInfo.data != null ?
        TrackFoodTruckPanelOpenType.DirectOpen :
        TrackFoodTruckPanelOpenType.FromEntrance);
        
        PopupPanelManager.Current.HideFoodTruckActivityMainUI(this);
    }

    public void PlayLevel()
    {
        Tracker.Instance.TrackIceTruckPanel(
            QuabeRex.Singleton<ActivityManager>.Instance
                .GetController(ActivityType.DailyEvent_FoodTruck_A, false).GetConfig().Id,
            TrackFoodTruckPanelActionType.Play,
            _popupPanelAnimInfo.data != null ?
        TrackFoodTruckPanelOpenType.DirectOpen :
        TrackFoodTruckPanelOpenType.FromEntrance);
        
        // The panel is hidden before the start box opens for the map's current play level, tagged
        // as coming from the food truck event.
        PopupPanelManager.Current.HideFoodTruckActivityMainUI(this);

        QuabeRex.Singleton<TutorManager>.Instance.TutoDone();
        SoundManager.Instance.MapLevelButtonOn();
        PopupPanelManager.Current.ShowStartBox(MapUINormal.GetPlayLevelID(), PopupPanelWayType.Normal, ShowStartBoxReason.fromFoodTruckActivity);
    }

    public override bool CanEscape()
    {
        // When the base refuses, the panel stays open; otherwise it closes through ClosePanel, so
        // the hide is tracked too.
        if (!base.CanEscape())
        {
            return false;
        }

        ClosePanel();

        return true;
    }
}
