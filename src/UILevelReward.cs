/*
 * Runs the level-win reward popup: a Spine star animation, the coin reward label, coins and a star
 * flying to the top user bar, and an optional activity panel. A small state machine in curState
 * drives it. OnShowEffectStart picks the normal or bonus animation, and OnAnimComplete moves from
 * the in-animation to the looping still pose. OnClick starts the out-animation and the flights,
 * and Update waits for them before CompleteGeneral hands off to the activity panel or hides the
 * popup. Gold and star counters in the user bar are held back through delay infos so they change
 * only as the flying items arrive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Actions;
using Spine.Unity;
using QuabeRex.Utils;
using Spine;

public class UILevelReward : PopupPanel
{
    public Transform ImageCoinRewardTran;
    public Text LabelCoinReward;
    private SkeletonGraphic starAwardSpine;
    public SkeletonGraphic starAwardSpine1;
    public SkeletonGraphic starAwardSpine2;

    private UIRewardState curState;
    public Text continueWord;

    public SkeletonAnimation starFlySpine;

    private int curCash;
    private int nextCash;
    private float delayTime;
    /// <summary>
    /// Base duration of the star flight; StartStarFly adds 0.3 s to it.
    /// </summary>
    private float changeNumberTotalTime = 0.7f;
    /// <summary>
    /// Set by StartGoldFly to 0.8 s plus 0.1 s per extra coin; Update waits on it before
    /// completing.
    /// </summary>
    private float goldFlyTime;
    /// <summary>
    /// Starts true, meaning the star arrival has not been played yet; Update clears it after
    /// playing the arrival, and clearing it is what unlocks completion.
    /// </summary>
    private bool starIsArrived = true;
    private bool starIsFlying;
    private int coinReward;

    public Transform starFlyCtlPoint1;
    public Transform starFlyCtlPoint2;

    public GameObject flyStarObj;

    private bool _isShowingEggInfo;
    /// <summary>
    /// True only when the Easter activity both shows awards in levels and has its resources ready;
    /// the food truck and save money checks below follow the same pattern.
    /// </summary>
    private bool ShowEggInfo
    {
        get
        {
            return
                Singleton<ActivityManager>.Instance.GetIsShowAwardsInLevel(ActivityType.EasterDay) &&
                Singleton<ActivityManager>.Instance.GetController(ActivityType.EasterDay).IsResReady;
        }
    }
    private EasterDayActivityLvRewardUI _easterDayActivityLvRewardUI;

    private bool _isShowingFoodTruckInfo;
    private bool ShowFoodTruckInfo
    {
        get
        {
            return
                Singleton<ActivityManager>.Instance.GetIsShowAwardsInLevel(ActivityType.DailyEvent_FoodTruck_A) &&
                Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_FoodTruck_A).IsResReady;
        }
    }
    private FoodTruckActivityLvRewardUI _foodTruckActivityLvRewardUI;

    private bool _isShowingSaveMoneyInfo;
    private bool ShowSaveMoneyInfo
    {
        get
        {
            return
                Singleton<ActivityManager>.Instance.GetIsShowAwardsInLevel(ActivityType.DailyEvent_SaveMoney) &&
                Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_SaveMoney).IsResReady;
        }
    }
    private SaveMoneyActivityController SaveMoneyController
    {
        get
        {
            return Singleton<ActivityManager>.Instance.GetController<SaveMoneyActivityController>(ActivityType.DailyEvent_SaveMoney);
        }
    }
    private bool SaveMoneyIsFull
    {
        get
        {
            // The save-money panel counts as full once the stored amount reaches MONEY_FULL; while
            // it is not full, an extra gold counter is shown and animated.
            return SaveMoneyController.GetLastMoney() >= SaveMoneyActivityController.MONEY_FULL;
        }
    }
    private SaveMoneyActivityLvRewardUI _saveMoneyActivityLvRewardUI;
    public Transform _moneyGold;
    public Text _moneyGoldText;
    /// <summary>
    /// True during the save-money gold intro sequence; clicks and the continue text are blocked
    /// until it ends.
    /// </summary>
    private bool _goldChanging;

    [SerializeField]
    private AdsButtonColdDownDoubleLevelWinCoins _adsButton;
    private bool _coinCountIsGrowing;
    private int _coinsCoinsCountBeforeGrow;
    private int _targetCoinsCount;
    /// <summary>
    /// The label count-up after doubling runs from _coinsCoinsCountBeforeGrow to _targetCoinsCount
    /// over _coinGrowingTotalTime seconds, starting at _coinGrowingBeginTime.
    /// </summary>
    private double _coinGrowingBeginTime;
    private double _coinGrowingTotalTime = 0.8f;
    private PropertyViewDelayInfo<int> _goldDelayInfoAds;

    /// <summary>
    /// The reward becomes CoinReward × (1 + levelWinCoinsTimes), so 20 with a multiplier of 1 gives
    /// 40. Only the difference, 20, is added to cash, sent with the event and held back in the gold
    /// view with an endless delay. StartGoldFly later removes that hold and releases the whole
    /// reward coin by coin, and Update animates the label count-up.
    /// </summary>
    public void DoubleCoins()
    {
        _coinCountIsGrowing = true;
        _coinGrowingBeginTime = Timmer.localTimeStamp;
        _coinsCoinsCountBeforeGrow = LevelTopBar.Current.CoinReward;
        _targetCoinsCount = (int)(_coinsCoinsCountBeforeGrow * (1 + VideoAdsConfig.Current.levelWinCoinsTimes));
        nextCash += _targetCoinsCount - _coinsCoinsCountBeforeGrow;
        coinReward = _targetCoinsCount;
        QuabeRex.Singleton<GameManager>.Instance.User.AddCash(_targetCoinsCount - LevelTopBar.Current.CoinReward, TrackGotSource.VideoAds);
        EventManager.ExecuteEvent<int>("LEVEL_WIN_GOT_COIN_AD",_targetCoinsCount - LevelTopBar.Current.CoinReward);
        _goldDelayInfoAds = UserInfo.Current.goldPropertyView.AddDelayInfo(float.MaxValue, _targetCoinsCount - LevelTopBar.Current.CoinReward, true);
    }

    /// <summary>
    /// Static, so Show can hand the caller's delay infos to the instance that PopupPanelManager
    /// creates afterwards.
    /// </summary>
    private static PropertyViewDelayInfo<int> _starDelayInfo;
    private static PropertyViewDelayInfo<int> _goldDelayInfo;
    public static void Show(PropertyViewDelayInfo<int> starDelayInfo, PropertyViewDelayInfo<int> goldDelayInfo)
    {
        _starDelayInfo = starDelayInfo;
        _goldDelayInfo = goldDelayInfo;
        PopupPanelAnimInfo popupPanelAnimInfo = new PopupPanelAnimInfo();
        popupPanelAnimInfo.popupPanelType = typeof(UILevelReward);
        popupPanelAnimInfo.url = "Popup/StarAwards";
        PopupPanelManager.Current.ShowBox(popupPanelAnimInfo);
        // The level top bar, board and settings bar are hidden while the popup is up.
        LevelTopBar.Current.gameObject.SetActive(false);
        LevelController.Current.board.gameObject.SetActive(false);
        SettingsBar.Current.gameObject.SetActive(false);
    }

    public void Hide()
    {
        _popupPanelAnimInfo.trackV3 = 0;
        HidePopupPanel(_popupPanelAnimInfo);
        // Reports this panel as finished to the level's reward panel controller.
        LevelController.Current.RewardPanelCtrl.FinishOnePanel();
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        starFlySpine.gameObject.SetActive(false);
        _adsButton.CheckVisibleAndSetActive(true);
        // The reward label starts from the top bar's coin reward but stays transparent until a
        // spine event reaches ShowGoldValue.
        coinReward = LevelTopBar.Current.CoinReward;
        LabelCoinReward.text = coinReward.ToString();
        LabelCoinReward.gameObject.SetAlpha(0f);
        continueWord.gameObject.SetActive(false);

        // Resets per-show flags and timers so Update and OnClick start from the in-animation
        // state.
        starIsArrived = true;
        delayTime = 0f;
        _coinCountIsGrowing = false;
        starIsFlying = false;
        // Bonus levels use the second spine and the bonus states, which skip the star flight.
        if (QuabeRex.Singleton<GameManager>.Instance.CurrLevelStatus == BonusDataManager.Instance.BonusLevelStatus)
        {
            starAwardSpine = starAwardSpine2;
            curState = UIRewardState.ScreenInBonus;
        }
        else
        {
            starAwardSpine = starAwardSpine1;
            curState = UIRewardState.ScreenIn;
        }
        
        // Removing the handler before adding it keeps ShowGoldValue from being attached twice when
        // the panel is shown again.
        starAwardSpine.AnimationState.Event -= ShowGoldValue;
        starAwardSpine.AnimationState.ClearTracks();

        starAwardSpine.AnimationState.Event += ShowGoldValue;
        starAwardSpine.AnimationState.SetAnimation(0, "reward_in", false);
        starAwardSpine.AnimationState.Complete += OnAnimComplete;


        // nextCash is the expected cash after the reward; DoubleCoins raises it by the ad bonus.
        curCash = QuabeRex.Singleton<GameManager>.Instance.User.Cash;
        nextCash = curCash + coinReward;

        _moneyGold.gameObject.SetActive(false);
        // At most one activity panel is added, checked in the order save money, food truck, Easter
        // egg.
        if (ShowSaveMoneyInfo)
        {
            GameObject go = AssetUtility.InstantiatePrefab("Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyActivityLvRewardUI.prefab");
            _saveMoneyActivityLvRewardUI = go.GetComponent<SaveMoneyActivityLvRewardUI>();
            _saveMoneyActivityLvRewardUI.Init();
            Transform position =
                transform.Find("SaveMoneyInfo");
            go.transform.SetParent(position, false);
            // While the save-money goal is not full, an extra gold counter is placed on the
            // panel's template and revealed in steps. The spine appears after 0.8 s and the gold
            // after another 0.4 s; after 0.5 s more, input and the continue text are released.
            if(!SaveMoneyIsFull)
            {
                _goldChanging = true;
                _moneyGold.position =
                    _saveMoneyActivityLvRewardUI.GoldTempleteTransform.position;
                _moneyGold.gameObject.SetActive(true);
                GameObject goldSpine = AssetUtility.InstantiatePrefab("Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyX10spine.prefab");
                goldSpine.transform.SetParent(_moneyGold.Find("GoldSpine").transform,false);
                goldSpine.SetActive(false);

                this.gameObject.RunActions(
                    new MTDelayTime(0.8f),
                    new MTCallFunc(() => goldSpine.SetActive(true)),
                    new MTDelayTime(0.4f),
                    new MTCallFunc(() => _moneyGold.Find("Gold").gameObject.SetActive(true)),
                    new MTDelayTime(0.5f),
                    new MTCallFunc(
                        () =>
                        {
                            _goldChanging = false;
                            ShowContinueText(true);
                        })
                    );
            }
            _isShowingSaveMoneyInfo = true;
        }
        else if (ShowFoodTruckInfo)
        {
            GameObject adResObj = AssetUtility.InstantiatePrefab("Assets/Art/AbResources/DailyEventFoodTruck/FoodTruckActivityLvRewardUI.prefab");

            _foodTruckActivityLvRewardUI = adResObj.GetComponent<FoodTruckActivityLvRewardUI>();
            Transform location =
                transform.Find("FoodTruckInfo");
            adResObj.transform.SetParent(location, false);
            _isShowingFoodTruckInfo = true;
        }
        else if (ShowEggInfo)
        {
            // The Easter panel is loaded once from Resources, stretched over this popup and reused
            // on later shows.
            if (_easterDayActivityLvRewardUI == null)
            {
                GameObject go = Resources.Load<GameObject>("Activity/EasterDay/LvRewardsEggInfo");
                GameObject goPanel = GameObject.Instantiate(go);
                goPanel.transform.SetParent(transform);
                goPanel.transform.localScale = Vector3.one;
                goPanel.transform.localPosition = Vector3.zero;
                goPanel.transform.localEulerAngles = Vector3.zero;
                goPanel.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                goPanel.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                _easterDayActivityLvRewardUI = goPanel.transform.Find("EggInfo").GetComponent<EasterDayActivityLvRewardUI>();
            }
            _easterDayActivityLvRewardUI.gameObject.SetActive(true);
            _isShowingEggInfo = true;
        }
    }

    /// <summary>
    /// Spine event handler: any event of the tracked animation makes the coin label visible.
    /// </summary>
    public void ShowGoldValue(TrackEntry trackEntry, Spine.Event e)
    {
        LabelCoinReward.gameObject.SetAlpha(1f);
    }

    protected override void OnShowEffectDone()
    {
        base.OnShowEffectDone();
        // Clicks are attached only after the show effect finishes, so clicks during the intro
        // effect do nothing.
        EventTriggerListener.Get(gameObject).onClick += OnClick;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventTriggerListener.Get(gameObject).onClick -= OnClick;
        starAwardSpine.AnimationState.Complete -= OnAnimComplete;
    }

    /// <summary>
    /// Clicks are ignored while the save-money gold intro runs. In the still states a click starts
    /// the exit; the normal path also flies the star, the bonus path does not. In the Easter state
    /// a click opens the egg.
    /// </summary>
    public void OnClick(GameObject go)
    {
        
        if (_isShowingSaveMoneyInfo && _goldChanging)
        {
            return;
        }

        switch (curState)
        {
            case UIRewardState.ScreenStill:
                OnClickGenaral();
                StartStarFly();
                curState = UIRewardState.ScreenOut;
                break;
            case UIRewardState.ScreenStillBonus:
                OnClickGenaral();
                curState = UIRewardState.ScreenOutBonus;
                break;
            case UIRewardState.ScreenInEasterDay:
                continueWord.gameObject.SetActive(false);
                _easterDayActivityLvRewardUI.OnClickEgg();
                curState = UIRewardState.ScreenStillEasterDay;
                break;
        }
    }

    /// <summary>
    /// Shared exit: if the doubling count-up is still running, the label jumps to its target. Then
    /// the ad button fades, reward_out plays and the coins start flying.
    /// </summary>
    private void OnClickGenaral()
    {
        ShowContinueText(false);
        if (_coinCountIsGrowing)
        {
            LabelCoinReward.text = _targetCoinsCount.ToString();
        }
        _adsButton.FadeAway();
        starAwardSpine.AnimationState.ClearTrack(0);
        starAwardSpine.AnimationState.SetAnimation(0, "reward_out", false);
        StartCoroutine(StartGoldFly());
        if (_isShowingFoodTruckInfo)
        {
            _foodTruckActivityLvRewardUI.OnClickPlay();
        }
    }

    private void StartStarFly()
    {
        GameObject obj = starFlySpine.gameObject;
        // With changeNumberTotalTime at 0.7 the flight takes 1.0 s, and a fly spine timeScale of
        // 1.5 / 1.0 = 1.5 fits its animation to that time.
        float time = changeNumberTotalTime + 0.3f;
        obj.SetActive(true);
        starFlySpine.timeScale = 1.5f / time;
        StarFlyToTargetByAnimCurve(flyStarObj, time);
    }

    /// <summary>
    /// Each frame while the star flies, the fly spine copies the star object's position and
    /// rotation, with its scale multiplied by 100.
    /// </summary>
    private void LateUpdate()
    {
        if (starIsFlying)
        {
            starFlySpine.transform.localPosition = flyStarObj.transform.localPosition;
            starFlySpine.transform.localScale = flyStarObj.transform.localScale * 100;
            starFlySpine.transform.localRotation = flyStarObj.transform.localRotation;
        }
        // The save-money counter shows the remaining reward times ten by appending a zero: a label
        // of 23 shows 230, and a label of 0 shows 0 instead of 00. This matches FlyOneGold being
        // sent changeCount * 10.
        if (_isShowingSaveMoneyInfo && !SaveMoneyIsFull)
        {
            string str = LabelCoinReward.text == "0" ? string.Empty : LabelCoinReward.text;
            _moneyGoldText.text = string.Format("{0}0", str);
        }
    }

    /// <summary>
    /// Reparents the star to the effect holder while keeping its world position and converts both
    /// control points into that holder's space. It then flies along a Bezier curve to the star icon
    /// while scaling to 0.4. After a 0.2 s pause the star and its particle go back to the pool and
    /// LateUpdate stops following.
    /// </summary>
    private void StarFlyToTargetByAnimCurve(GameObject obj, float time, bool scale = true)
    {
        starIsFlying = true;
        GameObject particle = AssetUtility.InstantiatePrefab("Effects/Particle/Gold/Star_flying_y");
        particle.transform.SetParent(obj.transform, false);
        Transform targetTrans = Singleton<UIManager>.Instance.GetHolderByType(UIHolderType.Effect);
        obj.transform.SetParent(targetTrans, true);
        MTBezierConfig bezierConfig = new MTBezierConfig();
        bezierConfig.ControlPoint1 = targetTrans.InverseTransformPoint(starFlyCtlPoint1.transform.position);
        bezierConfig.ControlPoint2 = targetTrans.InverseTransformPoint(starFlyCtlPoint2.transform.position);
        bezierConfig.EndPosition = UserInfo.Current.GetStarViewPos(targetTrans);
        obj.gameObject.RunActions(
            new MTSpawn(
                new MTBezierTo(time, bezierConfig),
                new MTScaleTo(time, 0.4f)),
                new MTDelayTime(0.2f),
                    new MTCallFunc(() =>
                    {
                        starIsFlying = false;
                        ObjectPool.PoolDestroy(obj);
                        ObjectPool.PoolDestroy(particle);
                    })
            );
    }

    private IEnumerator StartGoldFly()
    {
        // Splits the reward into coins of 5, with the remainder added to the last one: 23 gives
        // four coins of 5, 5, 5 and 8. A reward under 5 flies four coins of value 0, for show
        // only.
        int coinValue = 5;
        int lastCoinValue = 0;
        int goldNum = coinReward / coinValue;
        lastCoinValue = coinValue + coinReward % coinValue;
        if (goldNum == 0)
        {
            coinValue = 0;
            lastCoinValue = 0;
            goldNum = 4;
        }

        Vector3 origin = ImageCoinRewardTran.position;

        // The last coin leaves (goldNum - 1) × 0.1 s after the first and flies for 0.8 s; with
        // four coins that is 1.1 s.
        goldFlyTime = 0.8f + (goldNum - 1) * 0.1f;

        // The blanket holds from Show and DoubleCoins are swapped for one timed hold per coin, so
        // the user bar gold rises by each coin's value in step with the coins.
        UserInfo.Current.goldPropertyView.RemoveDelayInfo(_goldDelayInfo);
        if (_goldDelayInfoAds != null)
        {
            UserInfo.Current.goldPropertyView.RemoveDelayInfo(_goldDelayInfoAds);
        }
        for (int i = 0; i < goldNum; i++)
        {
            UserInfo.Current.goldPropertyView.AddDelayInfo(0.8f + i * 0.1f, i == goldNum - 1 ? lastCoinValue : coinValue, false);
        }
        int remainReward = coinReward;
        for (int i = 0; i < goldNum; i++)
        {
            int changeCount = i == goldNum - 1 ? lastCoinValue : coinValue;
            remainReward -= changeCount;
            // The label counts down toward zero as the coins leave.
            LabelCoinReward.text = remainReward.ToString();
            GameObject gold = AssetUtility.InstantiatePrefab("Effects/Spine/Gold2");
            gold.transform.position = origin;
            GameObject particle = AssetUtility.InstantiatePrefab("Effects/Particle/Gold/Gold_flying_y");
            particle.transform.SetParent(gold.transform, false);
            EffectController.TrailRendererBugFix(particle);
            Vector2 disVec = UserInfo.Current.goldIcon.transform.position - origin;
            AnimCurveInfo info = new AnimCurveInfo(gold, disVec.x, disVec.y);
            info.endCallBack =
                () =>
                {
                    UserInfo.Current.goldPropertyView.PlayArrivedAni();
                    ObjectPool.PoolDestroy(gold);
                };
            AnimCurveManager.Current.CurveFlyTo(info);

            if (_isShowingSaveMoneyInfo)
            {
                _saveMoneyActivityLvRewardUI.FlyOneGold(
                    _moneyGold.Find("Gold/GoldIcon").transform,
                    changeCount * 10);
            }
            // There is no wait after the last coin, so the label hides right after that coin is
            // sent.
            if (i < goldNum - 1)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        // Hides the label's grandparent object once every coin has been sent.
        LabelCoinReward.transform.parent.parent.gameObject.SetActive(false);

        if (_isShowingSaveMoneyInfo)
        {
            _moneyGold.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Complete fires at the end of each animation, but only the in-animation states react,
    /// switching to the looping reward_still and the continue text. Completions of reward_out or of
    /// the loop find other states and do nothing.
    /// </summary>
    public void OnAnimComplete(TrackEntry trackEntry)
    {
        switch (curState)
        {
            case UIRewardState.ScreenIn:
                starAwardSpine.AnimationState.ClearTrack(0);
                starAwardSpine.AnimationState.SetAnimation(0, "reward_still", true);
                ShowContinueText(true);
                curState = UIRewardState.ScreenStill;
                break;
            case UIRewardState.ScreenInBonus:
                starAwardSpine.AnimationState.ClearTrack(0);
                starAwardSpine.AnimationState.SetAnimation(0, "reward_still", true);
                ShowContinueText(true);
                curState = UIRewardState.ScreenStillBonus;
                break;
        }
    }

    /// <summary>
    /// Every show type maps to no popup effect.
    /// </summary>
    protected override PopupEffectType GetEffectTypeByWayType(PopupPanelWayType showType)
    {
        switch (showType)
        {
            case PopupPanelWayType.Default:
                return PopupEffectType.NONE;
        }

        return PopupEffectType.NONE;
    }
    public void Update()
    {
        if (_coinCountIsGrowing)
        {
            double interval = Timmer.localTimeStamp- _coinGrowingBeginTime;

            // Linear count-up: going from 20 to 40 over 0.8 s, the label shows 30 at 0.4 s. Once
            // the time has passed, the label is set exactly to the target.
            LabelCoinReward.text = ((int)(_coinsCoinsCountBeforeGrow + (_targetCoinsCount - _coinsCoinsCountBeforeGrow)* interval / _coinGrowingTotalTime)).ToString();

            if (interval >= _coinGrowingTotalTime)
            {
                _coinCountIsGrowing = false;
                LabelCoinReward.text = _targetCoinsCount.ToString();
            }
        }
        // After a click, once 1 s has passed the star arrival plays, its delay hold is removed and
        // starIsArrived is cleared. Completion then waits until delayTime exceeds the larger of
        // goldFlyTime + 0.8 and 1.6 s, which is 1.9 s with four coins. The bonus path only clears
        // the flag, since no star flew.
        if (curState == UIRewardState.ScreenOut)
        {
            delayTime += Time.deltaTime;
            if (delayTime > Mathf.Max(goldFlyTime + 0.8f, 1.6f) && !starIsArrived)
            {
                CompleteGeneral();
            }
            else if (delayTime > 1 && starIsArrived)
            {
                if (_starDelayInfo != null)
                {
                    UserInfo.Current.starPropertyView.RemoveDelayInfo(_starDelayInfo);
                }
                UserInfo.Current.starPropertyView.PlayArrivedAni();
                starIsArrived = false;
            }
        }
        else if(curState == UIRewardState.ScreenOutBonus)
        {
            delayTime += Time.deltaTime;
            if (delayTime > Mathf.Max(goldFlyTime + 0.8f, 1.6f) && !starIsArrived)
            {
                CompleteGeneral();
            }
            else if (delayTime > 1 && starIsArrived)
            {
                starIsArrived = false;
            }
        }
    }

    /// <summary>
    /// Hands off to the active activity panel. The Easter path adds an egg and waits for a click,
    /// the food truck path does nothing here, and save money completes its panel. With no activity,
    /// the popup hides.
    /// </summary>
    private void CompleteGeneral()
    {
        if (_isShowingEggInfo)
        {
            _easterDayActivityLvRewardUI.AddOneEgg();
            curState = UIRewardState.ScreenInEasterDay;
        }
        else if (_isShowingFoodTruckInfo)
        {
        }
        else if (_isShowingSaveMoneyInfo)
        {
            _saveMoneyActivityLvRewardUI.Complete();
        }
        else
        {
            Hide();
        }
    }
    /// <summary>
    /// Requests are dropped during the save-money gold intro; that sequence shows the text itself
    /// when it finishes.
    /// </summary>
    public void ShowContinueText(bool isOpen)
    {
        if (_isShowingSaveMoneyInfo && _goldChanging)
        {
            return;
        }
        continueWord.gameObject.SetActive(isOpen);
    }
}
