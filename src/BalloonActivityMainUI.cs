/*
 * Drives the balloon activity's popup, sliding it in and out with HotBalloon curves. When the show
 * effect starts, it listens for the activity-close event and picks the description view for period
 * 0 or the rank view otherwise. The chosen child's OnShown runs only after the slide-in curve
 * ends. Closing slides the panel to its local origin, then hides it through PopupPanelManager and
 * notifies the controller.
 */
using UnityEngine;



public class BalloonActivityMainUI : PopupPanel
{

    public BalloonActivityDescUI descUI;
    public Vector2 descUIShownPos;
    public BalloonActivityRankUI rankUI;
    public Vector2 rankUIShownPos;
    bool _isFirstShow;

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();

        QuabeRex.EventManager.RegisterEvent<ActivityType>("ActivityManagerActivityCloseEvent", OnActivityClosed);

        // _isFirstShow is true only during this synchronous ShowChildUI call. descUI.Show
        // therefore gets true when the popup opens and false when ShowDescUI is called later on
        // its own.
        _isFirstShow = true;
        ShowChildUI();

    }

    protected override void OnHideEffectStart()
    {
        base.OnHideEffectStart();

        QuabeRex.EventManager.UnregisterEvent<ActivityType>("ActivityManagerActivityCloseEvent", OnActivityClosed);
    }

    void ShowChildUI()
    {
        var items = QuabeRex.Singleton<ActivityManager>.Instance.GetController<BalloonActivityController>(ActivityType.DailyEvent_Balloon, false);
        if (items != null)
        {
            var userModel = items.GetUserModel() as BalloonActivityUserModel;
            if (userModel != null)
            {
                if (userModel.period == BalloonActivityUserModel.PERIOD_0)
                    ShowDescUI();
                else
                    ShowRankUI();
            }
            
        }

        _isFirstShow = false;
    }

    /// <summary>
    /// No built-in popup effect is used; the panel's motion comes from the curves in this class.
    /// </summary>
    protected override PopupEffectType GetEffectTypeByWayType(PopupPanelWayType showType)
    {
        return PopupEffectType.NONE;
    }

    void OnActivityClosed(ActivityType type)
    {
        if (type == ActivityType.DailyEvent_Balloon && gameObject.activeInHierarchy && !IsHide() && !(bool)_popupPanelAnimInfo.data)
            PopupPanelManager.Current.HideBalloonActivityMainUI(this);
    }

    public void ClosePanel()
    {
        CurveTemplate ct = AssetUtility.CreateCurveTemplate("HotBalloonUp");
        ct.target = transform;
        // The offsets negate the current local position, so a panel at (0, -300) moves by (0, 300)
        // and ends at the origin.
        ct.info.distanceX = -transform.localPosition.x;
        ct.info.distanceY = -transform.localPosition.y;

        ct.endCallBack += OnHideCurveComplete;
        ct.isExecute = true;
    }

    void OnHideCurveComplete()
    {
        PopupPanelManager.Current.HideBalloonActivityMainUI(this);
        QuabeRex.Singleton<ActivityManager>.Instance.GetController<BalloonActivityController>(
            ActivityType.DailyEvent_Balloon, false).OnMainUIClosed();
    }

    public void PlayLevel()
    {
        ClosePanel();

        QuabeRex.Singleton<TutorManager>.Instance.TutoDone();
        SoundManager.Instance.MapLevelButtonOn();

        // The start box opens right away while the close curve is still running. The panel is
        // hidden only when that curve ends.
        PopupPanelManager.Current.ShowStartBox(
            MapUINormal.GetPlayLevelID(), PopupPanelWayType.Normal,
            ShowStartBoxReason.fromBalloonActivity, null);
    }

    public void ShowDescUI()
    {
        descUI.Show(_isFirstShow);

        CurveTemplate ct = AssetUtility.CreateCurveTemplate("HotBalloonDown");
        ct.target = transform;
        // The offset runs from the current position to the configured shown position, over 1.2 s.
        // The rank view below uses the curve's default duration.
        ct.info.distanceX = descUIShownPos.x - transform.localPosition.x;
        ct.info.distanceY = descUIShownPos.y - transform.localPosition.y;
        ct.info.duration = 1.2f;

        ct.endCallBack += OnDescUIShown;
        ct.isExecute = true;
    }

    void OnDescUIShown()
    {
        descUI.OnShown();
    }

    public void ShowRankUI()
    {
        rankUI.Show();

        CurveTemplate ct = AssetUtility.CreateCurveTemplate("HotBalloonDown");
        ct.target = transform;
        ct.info.distanceX = rankUIShownPos.x - transform.localPosition.x;
        ct.info.distanceY = rankUIShownPos.y - transform.localPosition.y;

        ct.endCallBack += OnRankUIShown;
        ct.isExecute = true;
    }

    void OnRankUIShown()
    {
        rankUI.OnShown();
    }


    public override bool CanEscape()
    {
        if (!base.CanEscape())
        {
            return false;
        }

        // Escape starts the closing slide instead of hiding at once, and reports the escape as
        // handled.
        ClosePanel();

        return true;
    }
}
