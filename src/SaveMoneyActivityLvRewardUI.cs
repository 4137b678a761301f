/*
 * Plays the coin-to-piggy-bank reward sequence: coins fly along a curve into the pig, and each
 * landing moves the progress bar and plays the pig's animations. Init starts both counters from
 * the money before the latest deposit. FlyOneGold then counts each coin twice: once when it is
 * launched, through _lastGoldOfQuick, and once when it lands, through LastGoldCount, which drives
 * the display. Once the landed count reaches the controller's current money, the pig plays a final
 * tier-change animation and the full-bank effect if needed. Complete closes the parent reward
 * panel after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex.Actions;

public class SaveMoneyActivityLvRewardUI : MonoBehaviour
{
    private int _lastGoldCount;
    public Transform _goldTemplete;
    public Transform _goldTarget;
    /// <summary>
    /// Counts coins at launch time, so new coins stop spawning once the launched total reaches the
    /// maximum, even while earlier coins are still flying.
    /// </summary>
    private int _lastGoldOfQuick;
    /// <summary>
    /// Grows by 0.03 s with each coin and is never reset, so each coin starts later than the
    /// previous one.
    /// </summary>
    private float _delayTime;
    public Image _progress;
    public Text _progressLable;
    public SkeletonGraphic _pig;
    private const string Ani_Still = "still_{0}";
    private const string Ani_Strick = "strike_{0}";
    private const string Ani_Strick_End = "strike_{0}_{1}";
    public SkeletonGraphic _tapMax;
    /// <summary>
    /// Each coin that lands plays its strike animation on the next Spine track index.
    /// </summary>
    private int layer;
    public GameObject _fullText;
    private bool _canQuit;
    private bool _quitting;
    /// <summary>
    /// Vector3.zero marks the start point as not yet captured. The first coin's position is stored
    /// and reused for all later coins.
    /// </summary>
    private Vector3 _beginPos = Vector3.zero;
    private Vector3 _lableStart = new Vector3(207f, -335f, 0);
    private Vector3 _lableEnd = new Vector3(234f, 32f, 0);
    private int _aniIndex = 1;
    /// <summary>
    /// Turned off once the landed count reaches the target, so coins that land later do not play
    /// any more animations.
    /// </summary>
    private bool _showAnimation = true;

    private SaveMoneyActivityController SaveMoneyController
    {
        get { return QuabeRex.Singleton<ActivityManager>.Instance.GetController<SaveMoneyActivityController>(ActivityType.DailyEvent_SaveMoney); }
    }

    private int LastGoldCount
    {
        get
        {
            // Only the value that is read is clamped to 0..MaxCount. The stored value can go
            // beyond it.
            return Mathf.Clamp(_lastGoldCount, 0, MaxCount);
        }
        set
        {
            _lastGoldCount = value;
        }
    }

    private int TargetGoldCount
    {
        get
        {
            return Mathf.Clamp(SaveMoneyController.GetMoney(), 0, MaxCount);
        }
    }

    private int MaxCount
    {
        get { return SaveMoneyActivityController.MONEY_FULL; }
    }

    private bool IsFull
    {
        get { return LastGoldCount >= MaxCount; }
    }

    public override string ToString()
    {
        return string.Format("[SaveMoneyActivityLvRewardUI: LastGoldCount: {0}    TargetGoldCount: {1}    ]", LastGoldCount, TargetGoldCount);
    }

    public void Init()
    {
        // Both counters start from the money before the latest deposit, so the flight animates the
        // difference up to TargetGoldCount.
        LastGoldCount = SaveMoneyController.GetLastMoney();
        _lastGoldOfQuick = SaveMoneyController.GetLastMoney();
        UpdateProgress();
        InitAnimation();
    }

    public Transform GoldTempleteTransform
    {
        get { return _goldTemplete; }
    }

    public void FlyOneGold(Transform begin, int count)
    {
        if (_lastGoldOfQuick >= MaxCount)
        {
            return;
        }
        _lastGoldOfQuick += count;
        if(_beginPos == Vector3.zero)
        {
            _beginPos = this.transform.InverseTransformPoint(begin.position);
        }
        Transform gold = UnityEngine.Object.Instantiate(_goldTemplete, this.transform) as Transform;
        gold.transform.localPosition = _beginPos;
        _delayTime += 0.03f;
        // The coin fades out 0.6 s after its start delay. For the third coin, the fade begins
        // after 0.09 + 0.6 = 0.69 s.
        gold.gameObject.RunActions(new MTDelayTime(_delayTime + 0.6f), new MTFadeOut(0.15f));
        FlyWithCurveTemplete(gold, _goldTarget.localPosition, "Savings_jinbi_FlyCurve", "Effects/Particle/Gold/Gold_flying_y", _delayTime, () =>
        {
            // The displayed count, progress and animation change only when a coin finishes its
            // curve, not when it is launched.
            gold.gameObject.RunActions(new MTFadeOut(0.01f), new MTCallFunc(() =>
                {
                    LastGoldCount += count;
                    UpdateProgress();
                    UpdateAnimation();
                }));
        });
    }

    public void FlyWithCurveTemplete(Transform trans, Vector3 end, string curveName, string particleName, float delayTime, System.Action callback = null)
    {
        CurveTemplate curve = AssetUtility.CreateCurveTemplate(curveName);
        curve.target = trans;
        // The curve is set by its offset from the coin's current local position, so the coin must
        // already be at its start point.
        curve.info.distanceX = end.x - trans.localPosition.x;
        curve.info.distanceY = end.y - trans.localPosition.y;
        curve.endCallBack = callback;
        
        var goGold = AssetUtility.InstantiatePrefab(particleName);
        EffectController.TrailRendererBugFix(goGold);
        // The particle is parented to the coin with its local position reset, so the trail follows
        // the coin along its path.
        goGold.transform.SetParent(trans,false);
        goGold.transform.localPosition = Vector3.zero;

        trans.gameObject.SetActive(true);
        curve.info.path = 0;

        // A random path rate between 0 and 2 gives each coin a slightly different flight.
        curve.info.pathRate = UnityEngine.Random.Range(0f, 2f);
        curve.info.delay = delayTime;
        curve.isExecute = true;
    }

    private void UpdateProgress()
    {
        float p = 1f * LastGoldCount / MaxCount;
        // The fill runs from 0.045 to 0.78 across the range and snaps to 1 when full. For example,
        // at p = 0.5 the fill is 0.045 + 0.5 × 0.735 = 0.4125.
        _progress.fillAmount = IsFull ? 1 : Mathf.Lerp(0.045f, 0.78f, p);
        _progressLable.text = LastGoldCount.ToString();
        _progressLable.transform.parent.localPosition = Vector3.Lerp(_lableStart, _lableEnd, p);
    }

    private void InitAnimation()
    {
        _aniIndex = GetAnimationIndex();
        _pig.AnimationState.SetAnimation(0, string.Format(Ani_Still,_aniIndex), false);
        // Checks for the full state after 0.4 s, so a bank that is already full shows its effect
        // when opened.
        FullTapMaxAnimation(0.4f);
    }

    private void UpdateAnimation()
    {
        if (!_showAnimation)
        {
            return;
        }
        // While more coins are still to arrive, each landing plays the current tier's strike
        // animation.
        if (LastGoldCount < TargetGoldCount)
        {
            _pig.AnimationState.SetAnimation(layer, string.Format(Ani_Strick, _aniIndex), false);
            layer ++;
        }
        else
        {
            _showAnimation = false;
            int targetIndex = GetAnimationIndex();
            // Plays the transition into the new tier only if the tier went up since Init. For
            // example, going from index 1 to 3 plays strike_2_3.
            if(targetIndex > _aniIndex)
            {
                _pig.AnimationState.SetAnimation(layer, string.Format(Ani_Strick_End, targetIndex - 1, targetIndex), false);
            }
            FullTapMaxAnimation(1);
        }
    }

    private void FullTapMaxAnimation(float delayTime)
    {
        if (IsFull)
        {
            _fullText.SetActive(true);
            gameObject.RunActions(new MTDelayTime(delayTime),new MTCallFunc(() =>
            {
                // The tap-max strike plays after the delay, then 0.7 s later it returns to
                // still_1.
                _tapMax.AnimationState.SetAnimation(0, "strike",false);
            }),new MTDelayTime(0.7f),new MTCallFunc(() =>
            {
                _tapMax.AnimationState.SetAnimation(0, string.Format(Ani_Still, 1), false);
            }));
        }
    }

    private int GetAnimationIndex()
    {
        // Uses integer division into tiers of 1500 coins. For example, 3200 gives 2 + 1 = 3.
        return LastGoldCount / 1500 + 1;
    }

    public void Complete()
    {
        _canQuit = true;
        Hide(1.3f);
    }
    private void Hide(float delayTime = 0f)
    {
        // Runs only after Complete has allowed quitting, and only once, because _quitting blocks
        // any repeat.
        if (_canQuit && !_quitting)
        {
            _quitting = true;
            gameObject.RunActions(new MTDelayTime(delayTime),new MTCallFunc(transform.GetComponentInParent<UILevelReward>().Hide));
        }
    }
}
