/*
 * A map button for the save-money activity that shows or hides itself based on time left and
 * loaded art. It shows the remaining time and switches its icon as the activity state changes.
 * Every property looks up the controller, status or user model from the activity manager on each
 * access instead of caching it. Awake publishes the instance and runs UpdateView. Update then
 * refreshes the label and icon only when the time left has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveMoneyActivityEntry : MapButtonEntry
{
    [SerializeField] private Text _timeLabel;
    [SerializeField] private Image _icon;
    private double _lastTimeLeft;
    /// <summary>
    /// The path of the icon currently loaded. Update compares against it to avoid reloading the
    /// same sprite.
    /// </summary>
    private string _lastIconPath = string.Empty;

    public static SaveMoneyActivityEntry Instance { get; private set; }

    private IActivityController controller
    {
        get { return QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_SaveMoney); }
    }

    private SaveMoneyActivityController activityController
    {
        get
        {
            return
                QuabeRex.Singleton<ActivityManager>.Instance.GetController<SaveMoneyActivityController>(
                    ActivityType.DailyEvent_SaveMoney);
        }
    }

    private ActivityStatus status
    {
        get { return QuabeRex.Singleton<ActivityManager>.Instance.GetActivityStatus(ActivityType.DailyEvent_SaveMoney); }
    }

    private SaveMoneyActivityUserModel activityUserModel
    {
        // Casts the controller's user model. This assumes the controller for this activity returns
        // a SaveMoneyActivityUserModel.
        get { return (SaveMoneyActivityUserModel)controller.GetUserModel(); }
    }

    protected void Awake()
    {
        base.Awake();
        Instance = this;
        UpdateView();
    }

    public void UpdateView()
    {
        // Without a controller, nothing is loaded and the visibility stays as it is.
        if (controller == null) return;
        // The icon is loaded only once here, after the activity resources are ready. Later changes
        // are made in Update.
        if (_icon.sprite == null && controller.IsResReady)
        {
            _lastIconPath = GetMapIconPath();
            _icon.sprite = QuabeRex.Singleton<AssetBundleManager>.Instance.LoadAsset<Sprite>(_lastIconPath);
        }
        // The entry is shown only when time remains and the icon has loaded. Otherwise it is
        // hidden.
        if (activityUserModel.timeLeft > 0 && _icon.sprite != null)
        {
            Show(false);
        }
        else
        {
            Hide(false);
        }
    }

    private string GetMapIconPath()
    {
        var state = activityController.GetSaveMoneyState();
        // Status 1 is the default. The Full state uses status 3 and the "minimum received but not
        // full" state uses status 2.
        string aniname = "Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyIconStatus1.png";
        switch (state)
        {
            case SaveMoneyState.Full:
                aniname = "Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyIconStatus3.png";
                break;
            case SaveMoneyState.ReceiveMininumButNotFull:
                aniname = "Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyIconStatus2.png";
                break;
        }
        return aniname;
    }
    protected override void Update()
    {
        base.Update();
        // _lastTimeLeft starts at 0, so the first frame with a positive time left while the
        // activity is started fills in the label.
        if (status == ActivityStatus.Started && _lastTimeLeft != activityUserModel.timeLeft)
        {
            _timeLabel.text = UserInfo.FormatUnlimitedTime((int)activityUserModel.timeLeft);
            // The icon is swapped only when the state maps to a different path, so the sprite is
            // not reloaded every second.
            if (controller.IsResReady && _lastIconPath != GetMapIconPath())
            {
                _lastIconPath = GetMapIconPath();
                _icon.sprite = QuabeRex.Singleton<AssetBundleManager>.Instance.LoadAsset<Sprite>(_lastIconPath);
            }
            _lastTimeLeft = activityUserModel.timeLeft;
        }
    }

    public override void OnClick()
    {
        PopupPanelManager.Current.ShowSaveMoneyActivityBox(false);
        Tracker.Instance.TrackPiggyBankPanel(0, 1);
    }
}
