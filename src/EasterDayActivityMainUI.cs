/*
 * Shows the Easter Day activity's main popup, with a countdown, a progress bar and up to five egg
 * slots, all read from the activity's user model. Awake fetches that model from the
 * ActivityManager controller, and later steps read it without re-fetching. Each show registers for
 * the activity-close event, rebuilds the eggs and plays a one-shot "strike" on the picture. Each
 * hide unregisters that event. The close button, the escape key and the play button all hide the
 * panel through the PopupPanelManager and send a tracking event.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex;

public class EasterDayActivityMainUI : PopupPanel {
	public ProgressBar progressBar;
	public Text giftText;
	public Text countDownText;
	public SkeletonGraphic picture;
	public SkeletonGraphic[] eggs;

	/// <summary>
	/// Fetched once in Awake with GetController(..., false), so Update and OnShowEffectStart rely
	/// on Awake having found an EasterDay controller.
	/// </summary>
	EasterDayActivityUserModel _userModel;
	/// <summary>
	/// Starts at 0, so the first Update writes the countdown unless timeLeft is exactly 0.
	/// </summary>
	private double _lastTimeLeft;

	protected override void Awake()
	{
		base.Awake();

		giftText.text = EasterDayActivityController.ENEGY_AWARD_ITEM.numToString();
		_userModel = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.EasterDay, false).GetUserModel() as EasterDayActivityUserModel;
	}

	private void Update() {
		// Redraws the text only when timeLeft changes, which avoids reformatting the string every
		// frame.
		if (this._lastTimeLeft != this._userModel.timeLeft) {
			// The double is truncated toward zero, so 59.9 seconds shows as 59.
			this.countDownText.text = UserInfo.FormatUnlimitedTime((int)(this._userModel.timeLeft));
			this._lastTimeLeft = this._userModel.timeLeft;
		}
	}

	protected override void OnShowEffectStart()
	{
		base.OnShowEffectStart ();

		EventManager.RegisterEvent<ActivityType> (ActivityManager.ActivityCloseEvent, OnActivityClosed);

		// 初始化界面
		picture.AnimationState.SetAnimation (0, "still", false);
		// The five slots are filled in order: with eggsCount 3, slots 0 to 2 get their saved skin
		// and "still_2", and slots 3 and 4 show the empty "still_1".
		for (int i = 0; i < 5; ++i) {
			if (i + 1 <= _userModel.eggsCount) {
				eggs [i].Skeleton.SetSkin (_userModel.eggsSkin [i]);
				eggs[i].AnimationState.SetAnimation (0, "still_2", false);
			} else {
				eggs [i].AnimationState.SetAnimation (0, "still_1", false);
			}
		}
		// The progress bar is set without animation to the egg count.
		progressBar.SetValueImmedia (_userModel.eggsCount);

		picture.AnimationState.SetAnimation (0, "strike", false);
		// The handler removes itself on the first Complete, so "strike" plays once per show and
		// handlers do not pile up across shows.
		picture.AnimationState.Complete += OnPictureShakeComplete;

		// The popup's anim data is cast to bool: true means the panel opened automatically, false
		// means the player opened it.
		Tracker.Instance.TrackEasterPanel (TrackEasterDayPanelActionType.Show, (bool)_popupPanelAnimInfo.data ? TrackEasterDayPanelOpenType.Auto : TrackEasterDayPanelOpenType.Manual);
	}

	protected override void OnHideEffectStart()
	{
		base.OnHideEffectStart ();

		// This pairs with the registration in OnShowEffectStart, so a hidden panel no longer
		// reacts to the activity closing.
		EventManager.UnregisterEvent<ActivityType> (ActivityManager.ActivityCloseEvent, OnActivityClosed);
	}

	private void OnPictureShakeComplete(Spine.TrackEntry trackEntry){
		picture.AnimationState.SetAnimation (0, "still", false);
		picture.AnimationState.Complete -= OnPictureShakeComplete;
	} 

	private void OnActivityClosed(ActivityType type)
	{
		// Only the EasterDay close event matters, and the panel is hidden only while it is active
		// and not already hiding.
		if (type == ActivityType.EasterDay && gameObject.activeInHierarchy && !IsHide())
			PopupPanelManager.Current.HideEasterDayActivityMainUI (this);
	}

	public void ClosePanel()
	{
		PopupPanelManager.Current.HideEasterDayActivityMainUI (this);

		Tracker.Instance.TrackEasterPanel (TrackEasterDayPanelActionType.Hide, TrackEasterDayPanelOpenType.Manual);
	}

	public void PlayLevel()
	{
		PopupPanelManager.Current.HideEasterDayActivityMainUI (this);

		Singleton<TutorManager>.Instance.TutoDone ();
		SoundManager.Instance.MapLevelButtonOn ();
		PopupPanelManager.Current.ShowStartBox (MapUINormal.GetPlayLevelID (), PopupPanelWayType.Normal, ShowStartBoxReason.fromEasterDayActivity);

		Tracker.Instance.TrackEasterPanel (TrackEasterDayPanelActionType.Play, TrackEasterDayPanelOpenType.Manual);
	}

	public override bool CanEscape()
	{
		// When the base allows escape, the panel closes through ClosePanel, so escape is tracked
		// as a manual hide.
		if (! base.CanEscape())
			return false;

		ClosePanel ();
		return true;
	}
}
