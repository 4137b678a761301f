/*
 * Shows a map button for the food truck daily event while it still has time left, and keeps its
 * countdown label current. Awake publishes the component as the static Instance and runs
 * UpdateView, which other code can call again to refresh visibility. Update polls the activity
 * status each frame to redraw the timer, and a click opens the event's main panel.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public class FoodTruckActivityEntry : MapButtonEntry   
{
	public Text timeLabel;
    public Image icon;

    double _lastTimeLeft;

	public static FoodTruckActivityEntry Instance { get; private set; }

    protected override void Awake()
	{
        base.Awake();

		Instance = this;

        UpdateView();
    }
 
    public void UpdateView()
    {
        var controller = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_FoodTruck_A, false);

        if (controller != null)
		{
          	// The icon is loaded at most once, and only after the controller reports its resources
          	// ready; until then the button stays hidden below.
          	if (icon.sprite == null && controller.IsResReady)
			{
             	icon.sprite = QuabeRex.Singleton<AssetBundleManager>.Instance
                    .LoadAsset<Sprite>("Assets/Art/AbResources/DailyEventFoodTruck/FoodTruckIcon.png");
			}

			var model = controller.GetUserModel();
            if (model.timeLeft > 0)
            {
                if (icon.sprite == null)
                {
                    Hide();
                }
                else
                {
                    Show();
                }
            }
            else
			{
                Hide();
			}
		}
    }

    protected override void Update()
    {
        base.Update();

        var status = QuabeRex.Singleton<ActivityManager>.Instance.GetActivityStatus(ActivityType.DailyEvent_FoodTruck_A);
        if (status == ActivityStatus.Started)
        {
            var controller = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_FoodTruck_A, false);
            var model = controller.GetUserModel();

            // The label is rewritten only when the remaining time changes; the int cast drops any
            // fraction, so 59.7 is formatted as 59.
            if (_lastTimeLeft != model.timeLeft)
            {
                timeLabel.text = UserInfo.FormatUnlimitedTime((int)model.timeLeft);
                _lastTimeLeft = model.timeLeft;
            }
        }
    }

    public override void OnClick()
    {
        PopupPanelManager.Current.ShowFoodTruckActivityMainUI();
    }
}
