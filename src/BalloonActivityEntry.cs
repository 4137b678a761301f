/*
 * Keeps the balloon activity's map button in step with the activity. UpdateView builds one of two
 * status prefabs under content, chosen by the user model's period, caches the labels, progress bar
 * and spine inside it, and decides visibility. ShowBombCount displays bomb gains. PlayBombSpine
 * pauses the activity controller, and OnBombSpineComplete or OnPbrTweenComplete resumes it once
 * the strike animation and bar tween end. Update refreshes the countdown only when the period-2
 * prefab has supplied a time label.
 */
using UnityEngine;

using UnityEngine.UI;

using System;


public class BalloonActivityEntry : MapButtonEntry
{

    public static BalloonActivityEntry Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public RectTransform content;

    Text timeLabel;
    GameObject icon1;
    GameObject icon2;

    /// <summary>
    /// Does nothing without a balloon controller. At most one status prefab lives under content.
    /// Entering a period destroys the other prefab and builds its own only once, so repeated calls
    /// are cheap. Unity treats destroyed objects as null, so fields cached from a destroyed prefab
    /// fail the later null checks.
    /// </summary>
    public void UpdateView()
    {
        var items = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_Balloon, false);
        if (items != null)
        {

            _userModel = items.GetUserModel<BalloonActivityUserModel>();


            // Until the resources are ready no prefab is built, and the visibility test below then
            // hides the entry in periods 0 and 2 because their icon is missing.
            if (items.IsResReady)
            {
                if (_userModel.period == BalloonActivityUserModel.PERIOD_2)
                {
                    if (icon1 != null)
                        DestroyImmediate(icon1, true);
                    if (icon2 == null)
                    {
                        icon2 = Instantiate(QuabeRex.Singleton<AssetBundleManager>.Instance.
                            LoadAsset<GameObject>("Assets/Art/AbResources/Activity/DailyEventBalloon/BalloonEntryStatus2.prefab", null));
                        // Only this prefab has the countdown label and the count text, and Update
                        // does nothing until timeLabel is set.
                        timeLabel = icon2.transform.Find("Icon/Time").GetComponent<Text>();
                        _bombCount = icon2.transform.Find("Icon/Text").GetComponent<Text>();

                        _bombSpine = icon2.transform.Find("BombSpine").
                            GetComponent<Spine.Unity.SkeletonGraphic>();
                        _bombSpine.gameObject.SetActive(false);

                        _bombSpineTxt = icon2.transform.Find("BombSpineText").
                            GetComponent<Text>();
                        _bombSpineTxt.gameObject.SetActive(false);

                        icon2.transform.SetParent(content);
                        icon2.transform.localScale = Vector3.one;
                        icon2.transform.localPosition = Vector3.zero;
                        icon2.transform.localEulerAngles = Vector3.zero;

                        content.GetComponent<HighLightButton>().InitTargetImage();
                    }
                    icon2.SetActive(true);
                }
                else
                {
                    if (icon2 != null)
                        DestroyImmediate(icon2, true);
                    if (icon1 == null)
                    {
                        icon1 = Instantiate(QuabeRex.Singleton<AssetBundleManager>.Instance.
                            LoadAsset<GameObject>("Assets/Art/AbResources/Activity/DailyEventBalloon/BalloonEntryStatus1.prefab", null));

                        _bombSpine = icon1.transform.Find("BombSpine").
                            GetComponent<Spine.Unity.SkeletonGraphic>();
                        _bombSpine.gameObject.SetActive(false);

                        _bombSpineTxt = icon1.transform.Find("BombSpineText").
                            GetComponent<Text>();
                        _bombSpineTxt.gameObject.SetActive(false);

                        _pbr = icon1.GetComponent<ProgressBar>();
                        _pbrText = icon1.transform.Find("Icon/ProgressText").GetComponent<Text>();

                        // The period-1 prefab has a progress bar instead of a count. Its maximum
                        // is the bar's ceiling and the denominator of the progress text.
                        _pbr.maxValue = BalloonActivityConfig.Current.baseAwawrdBombCount;


                        icon1.transform.SetParent(content);
                        icon1.transform.localScale = Vector3.one;
                        icon1.transform.localPosition = Vector3.zero;
                        icon1.transform.localEulerAngles = Vector3.zero;

                        content.GetComponent<HighLightButton>().InitTargetImage();
                    }
                    icon1.SetActive(true);
                }

            }

            // Needs a started activity and a finished opening cutscene. Because && binds tighter
            // than ||, each period is paired with its own icon, and period 1 is shown without an
            // icon check.
            if (items.GetActivityStatus() == ActivityStatus.Started &&
                items.GetUserModel().isOpenCutsceneFinished)
            {
                if (_userModel.period == BalloonActivityUserModel.PERIOD_0 && icon1 == null ||
                    _userModel.period == BalloonActivityUserModel.PERIOD_2 && icon2 == null)
                {
                    Hide(false);
                }
                else
                    Show(false);
            }
            else
            {
                Hide(false);
            }
        }
    }

    /// <summary>
    /// A positive bombAdd first shows the total before the gain; PlayBombSpine then animates it and
    /// OnBombSpineComplete writes the new total. For example, bombCount 7 with bombAdd 3 shows 4,
    /// then 7. A zero or negative bombAdd writes the current total with no animation or pause.
    /// </summary>
    public void ShowBombCount(int bombAdd)
    {
        bool necessaryPlay = bombAdd > 0;
        if (necessaryPlay)
        {
            if (_pbr != null)
            {
                _pbr.SetValueImmedia(_userModel.bombCount - bombAdd);
                _pbrText.text = string.Format("<color=#009933>{0}</color>/{1}",
                    _userModel.bombCount - bombAdd, _pbr.maxValue);
            }

            if (_bombCount != null)
            {
                _bombCount.text = ((_userModel.bombCount - bombAdd)).ToString();
            }

            PlayBombSpine(bombAdd);
        }
        else
        {
            if (_pbr != null)
            {
                _pbr.SetValueImmedia(_userModel.bombCount);
                _pbrText.text = string.Format("<color=#009933>{0}</color>/{1}",
                    _userModel.bombCount, _pbr.maxValue);
            }

            if (_bombCount != null)
            {
                _bombCount.text = _userModel.bombCount.ToString();
            }
        }
    }

    /// <summary>
    /// The controller stays paused until OnBombSpineComplete or OnPbrTweenComplete, so OnClick
    /// ignores taps meanwhile. The Complete handler is added just before the non-looping strike
    /// starts and removed when it fires, so each play runs it once.
    /// </summary>
    void PlayBombSpine(int bombAdd)
    {
        var items = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_Balloon, false);
        if (items != null)
        {
            items.Pause();
        }

        _bombSpineTxt.gameObject.SetActive(true);
        _bombSpineTxt.text = "+" + bombAdd;
        _bombSpine.gameObject.SetActive(true);
        _bombSpine.AnimationState.ResetComplete();
        _bombSpine.AnimationState.ClearTracks();
        _bombSpine.AnimationState.Complete += OnBombSpineComplete;
        _bombSpine.AnimationState.SetAnimation(0, "strike", false);

        // A breathe curve on content with zero travel, 0.5 s long, after a 0.8 s delay.
        CurveTemplate breathe = AssetUtility.CreateCurveTemplate("button_Breathe");
        breathe.target = content;

        breathe.info.distanceX = 0;
        breathe.info.distanceY = 0;
        breathe.info.duration = 0.5f;
        breathe.info.loop = false;
        breathe.info.delay = 0.8f;
        breathe.isExecute = true;
    }

    /// <summary>
    /// With a bar, the controller resumes only when the tween to min(bombCount, maxValue) ends. The
    /// period-2 prefab has no bar, so the controller resumes here. The text keeps the uncapped
    /// total, so it can read 12/10 while the bar stops at 10.
    /// </summary>
    void OnBombSpineComplete(Spine.TrackEntry trackEntry)
    {
        _bombSpine.AnimationState.Complete -= OnBombSpineComplete;

        _bombSpineTxt.gameObject.SetActive(false);
        _bombSpine.gameObject.SetActive(false);

        if (_pbr != null)
        {
            _pbr.SetValueTween(Mathf.Min(_userModel.bombCount, _pbr.maxValue), OnPbrTweenComplete);
            _pbrText.text = string.Format("<color=#009933>{0}</color>/{1}",
                    _userModel.bombCount, _pbr.maxValue);
        }
        else
        {
            var items = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_Balloon, false);
            if (items != null)
            {
                items.Resume();
            }
        }

        if (_bombCount != null)
        {
            _bombCount.text = _userModel.bombCount.ToString();
        }
    }

    /// <summary>
    /// The manager check covers calls made from OnDestroy during teardown.
    /// </summary>
    void OnPbrTweenComplete()
    {
        if (QuabeRex.Singleton<ActivityManager>.Instance != null)
        {
            var items = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_Balloon, false);
            if (items != null)
            {
                items.Resume();
            }
        }
    }

    /// <summary>
    /// Starts at 0, so a timeLeft of exactly 0 is not written on the first frame. After that the
    /// label changes only when timeLeft does.
    /// </summary>
    double _lastTimeLeft;
    protected override void Update()
    {
        base.Update();

        if (timeLabel != null)
        {
            var status = QuabeRex.Singleton<ActivityManager>.Instance.GetActivityStatus(ActivityType.DailyEvent_Balloon);
            if (status == ActivityStatus.Started)
            {
                if (_lastTimeLeft != _userModel.timeLeft)
                {
                    timeLabel.text = UserInfo.FormatUnlimitedTime((int)_userModel.timeLeft);
                    _lastTimeLeft = _userModel.timeLeft;
                }
            }
        }
    }


    BalloonActivityUserModel _userModel;

    #region Progress
    ProgressBar _pbr;
    Text _pbrText;

    Spine.Unity.SkeletonGraphic _bombSpine;
    Text _bombSpineTxt;
    #endregion

    #region Bomb Count
    Text _bombCount;
    #endregion

    /// <summary>
    /// Taps do nothing while the controller is paused or in period 1. Other periods open the main
    /// popup and send a tracking event whose arguments depend on whether the period is 0.
    /// </summary>
    public override void OnClick()
    {
        var ctrl = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_Balloon, false);
        if (ctrl != null && !ctrl.IsPaused())
        {
            if (_userModel != null && _userModel.period != BalloonActivityUserModel.PERIOD_1)
            {
                PopupPanelManager.Current.ShowBalloonActivityMainUI(false);

                if (_userModel.period == BalloonActivityUserModel.PERIOD_0)
                    Tracker.Instance.TrackBalloonPanel("0", "1");
                else
                    Tracker.Instance.TrackBalloonPanel("1", "4");
            }
        }
    }

    /// <summary>
    /// Resumes the controller in case the entry is destroyed while a bomb animation holds it
    /// paused. It runs even if nothing is paused.
    /// </summary>
    void OnDestroy()
    {
        OnPbrTweenComplete();
    }
}
