/*
 * Drives the balloon event's description panel: the rule page in period 0, the rank page
 * otherwise, plus a countdown label. Each skeleton plays "strike" once and then loops "still"
 * through a Complete handler that removes itself. Show sets up the page, and OnShown starts the
 * character animation; Awake fetches the user model both rely on.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class BalloonActivityDescUI : MonoBehaviour {

	public Text timeLabel;
	public SkeletonGraphic caidaiSkeleton;
	public GameObject ruleDescContent;
	public GameObject rankDescContent;
	public SkeletonGraphic ruleDescCharacterSkeleton;
	public SkeletonGraphic ruleDescBubbleSkeleton;
	public SkeletonGraphic ruleDescBombsSkeleton;

	BalloonActivityUserModel _userModel;
	/// <summary>
	/// MinValue makes the first Update always write the label.
	/// </summary>
	double _lastTimeLeft = double.MinValue;

	/// <summary>
	/// The banner animation plays only when isFirstShow is true; the bomb animation plays on every
	/// Show in period 0.
	/// </summary>
	public void Show (bool isFirstShow) {
		if (_userModel.period == 0) {
			ruleDescContent.SetActive(true);
			rankDescContent.SetActive(false);
			ruleDescBombsSkeleton.AnimationState.Complete += OnRuleDescBombComplete;
			ruleDescBombsSkeleton.AnimationState.Data.DefaultMix = 0;
			ruleDescBombsSkeleton.AnimationState.Data.SetMix("strike", "still", 0);
			ruleDescBombsSkeleton.AnimationState.SetAnimation(0, "strike", false);
		} else {
			ruleDescContent.SetActive(false);
			rankDescContent.SetActive(true);
		}

		if (isFirstShow) {
			caidaiSkeleton.AnimationState.Complete += OnCaidaiStrikeComplete;
			caidaiSkeleton.AnimationState.Data.DefaultMix = 0;
			caidaiSkeleton.AnimationState.Data.SetMix("strike", "still", 0);
			caidaiSkeleton.AnimationState.SetAnimation(0, "strike", false);
		}
	}

	public void OnShown () {
		if (_userModel.period == 0) {
			ruleDescCharacterSkeleton.AnimationState.Complete += OnRuleDescCharacterStrikeComplete;
			ruleDescCharacterSkeleton.AnimationState.Data.DefaultMix = 0;
			ruleDescCharacterSkeleton.AnimationState.Data.SetMix("strike", "still", 0);
			ruleDescCharacterSkeleton.AnimationState.SetAnimation(0, "strike", false);
		}
	}

	void OnRuleDescBombComplete (TrackEntry trackEntry) {
		ruleDescBombsSkeleton.AnimationState.Complete -= OnRuleDescBombComplete;
		ruleDescBombsSkeleton.AnimationState.SetAnimation(0, "still", true);
	}

	void OnCaidaiStrikeComplete (TrackEntry trackEntry) {
		caidaiSkeleton.AnimationState.Complete -= OnCaidaiStrikeComplete;
		caidaiSkeleton.AnimationState.SetAnimation(0, "still", true);
	}

	void OnRuleDescCharacterStrikeComplete (TrackEntry trackEntry) {
		ruleDescCharacterSkeleton.AnimationState.Complete -= OnRuleDescCharacterStrikeComplete;
		ruleDescCharacterSkeleton.AnimationState.SetAnimation(0, "still", true);
	}

	void Awake () {
		_userModel = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_Balloon, false).GetUserModel<BalloonActivityUserModel>();
	}

	/// <summary>
	/// Reformats only when timeLeft changes, truncating it to whole seconds.
	/// </summary>
	void Update () {
		if (_lastTimeLeft != _userModel.timeLeft) {
			timeLabel.text = UserInfo.FormatUnlimitedTime((int)_userModel.timeLeft);
			_lastTimeLeft = _userModel.timeLeft;
		}
	}
}
