/*
 * Runs the energy-reward popup for the Easter Day activity as a sequence of chained callbacks.
 * When shown, a heart flies along a curve from the activity's map entry icon to the panel centre
 * and plays "in". It then loops "still" and reveals a continue prompt. Tapping the mask while the
 * prompt is visible sends the heart along another curve to the energy counter icon. On arrival the
 * energy view's delayed values and the controller's delayInfoEnergy are cleared, and half a second
 * later the panel closes. Screen positions are turned into panel-local coordinates through the UI
 * root canvas camera.
 */
using UnityEngine;
using Spine.Unity;
using QuabeRex;
using QuabeRex.Actions;
using UnityEngine.UI;

public class EasterDayActivityMapEnegyUI : PopupPanel {
	public SkeletonGraphic skeleton;
	public UIBoxOverlayInfo mask;
	public GameObject continueText;
	public GameObject trail;
	public Text heartTime;

	protected override void Awake()
	{
		base.Awake ();
		// The mask tap is the only input, and OnMaskClicked ignores it until the continue prompt
		// shows.
		mask.BoxOverlayClick = OnMaskClicked;

		heartTime.text = EasterDayActivityController.ENEGY_AWARD_ITEM.numToString ();
	}

	protected override void OnShowEffectStart()
	{
		base.OnShowEffectStart ();

		// Each show resets the prompt and re-enables the skeleton, which OnFlyOutFinished disables
		// at the end of the previous run.
		continueText.SetActive (false);
		skeleton.enabled = true;

		FlyIn ();
	}
		
	private void FlyIn()
	{
		skeleton.AnimationState.SetAnimation (0, "fly", false);

		// 坐标计算
		var canvas = HopEnvController.Current.uiRoot;

		var worldpos1 = EasterDayActivityEntry.Instance.transform.position;
		// A world position goes to screen space and then into this panel's local space, so the
		// heart starts over the entry icon whatever the canvas scale.
		var screenpos1 = (Vector2)canvas.worldCamera.WorldToScreenPoint (worldpos1);
		var screenpos2 = screenpos1;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform as RectTransform, screenpos2, canvas.worldCamera, out screenpos2);
		// A fixed local offset of +50 right and -70 down is applied to the start point.
		screenpos2.x += 50;
		screenpos2.y -= 70;
		skeleton.transform.localPosition = screenpos2;

		var screenpos3 = Vector2.zero;
		var curveTemplate = AssetUtility.CreateCurveTemplate ("Heart_fuhuo_FlyCurve3");
		curveTemplate.target = skeleton.transform;
		// The target is the panel origin, so the distance is the negative of the start. A start of
		// (200, -300) gives a distance of (-200, 300).
		curveTemplate.info.distanceX = screenpos3.x - screenpos2.x;
		curveTemplate.info.distanceY = screenpos3.y - screenpos2.y;
		curveTemplate.info.duration = 1;
		curveTemplate.endCallBack += OnFlyInFinished;
		curveTemplate.isExecute = true;
		trail.SetActive (true);
	}

	private void OnFlyInFinished()
	{
		trail.SetActive (false);
		// This snaps exactly to the centre when the curve ends, before "in" plays there.
		skeleton.transform.localPosition = Vector2.zero;

		skeleton.AnimationState.SetAnimation (0, "in", false);
		skeleton.AnimationState.Complete += OnInAnimFinish;

		heartTime.gameObject.RunAction (new MTFadeIn (0.3f));
	}

	protected override PopupEffectType GetEffectTypeByWayType(PopupPanelWayType showType)
	{
		// No standard popup effect is used, since the fly-in animation serves as the entrance.
		return PopupEffectType.NONE;
	}

	private void OnInAnimFinish(Spine.TrackEntry trackEntry)
	{
		skeleton.AnimationState.Complete -= OnInAnimFinish;
		skeleton.AnimationState.SetAnimation (0, "still", true);

		continueText.SetActive (true);
	}

	private void OnMaskClicked()
	{
		// Taps during the fly-in or the "in" animation do nothing. Hiding the prompt right after
		// FlyOut keeps a second tap from starting another flight.
		if (continueText.activeInHierarchy) {
			FlyOut ();
			continueText.SetActive (false);
		}
	}

	private void FlyOut()
	{
		skeleton.AnimationState.SetAnimation (0, "fly", false);

		var icon = UserInfo.Current.energyPropertyView.icon;

		var canvas = HopEnvController.Current.uiRoot;
		var screenpos1 = (Vector2)canvas.worldCamera.WorldToScreenPoint (icon.position);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform as RectTransform, screenpos1, canvas.worldCamera, out screenpos1);

		var curveTemplate = AssetUtility.CreateCurveTemplate ("Heart_fuhuo_FlyCurve2");
		curveTemplate.target = skeleton.transform;
		// The distance is measured from the heart's current position, which is the centre after
		// OnFlyInFinished.
		curveTemplate.info.distanceX = screenpos1.x - skeleton.transform.localPosition.x;
		curveTemplate.info.distanceY = screenpos1.y - skeleton.transform.localPosition.y;
		curveTemplate.info.duration = 1;
		curveTemplate.endCallBack += OnFlyOutFinished;
		curveTemplate.isExecute = true;

		trail.SetActive (true);

		heartTime.gameObject.RunAction (new MTFadeOut (0.3f));
	}

	private void OnFlyOutFinished()
	{
		// 刷新能量
		skeleton.enabled = false;

		// Clearing the held-back values and the controller's delay info lets the energy counter
		// show the real total once the heart arrives.
		UserInfo.Current.energyPropertyView.ClearDelayValues ();
		((EasterDayActivityController)Singleton<ActivityManager>.Instance.GetController(ActivityType.EasterDay, false)).delayInfoEnergy = null;

		// Invoke finds the method by name, so renaming OnArrivedFinished leaves the panel open.
		Invoke("OnArrivedFinished", 0.5f);
	}

	private void OnArrivedFinished()
	{
		trail.SetActive (false);
		ClosePanel ();
	}

	public void ClosePanel()
	{
		PopupPanelManager.Current.HideEasterDayMapEnegyUI (this);
	}
}
