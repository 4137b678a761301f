/*
 * Shows the player's energy as either a heart count with a refill timer or an unlimited-energy
 * timer. It refreshes from the user model whenever the bound energy properties change or the base
 * view's pending deliveries change. Awake hooks both base events and both model keys, and
 * OnDestroy removes the same four, so the two must stay paired. Amounts still in flight are held
 * back from the display until they land, and then the arrival particle plays at the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex;
using QuabeRex.Utils;

/// <summary>
/// 体力的显示
/// </summary>
public struct EnergyStruct
{
    /// <summary>
    /// Hearts carried by one pending delivery; UpdateView subtracts it from the shown count.
    /// </summary>
    public int num;
    /// <summary>
    /// Unlimited-energy time carried by one pending delivery, subtracted from the shown remaining
    /// time.
    /// </summary>
    public int time;
    public EnergyStruct(int num, int time)
    {
        this.num = num;
        this.time = time;
    }
}
public class EnergyPropertyView : PropertyView<EnergyStruct>
{
    public Transform icon;
    public Transform unlimitedEnergyIcon;
    public Text heartNum;
    public Text heartCoolDown;


    private float _animationOverRemainTime  ;

    [SerializeField]
    private GameObject _iconUI;

    private UIElementEffect _effectView;

    void Awake()
    {
        onDelayComplete += PlayArrivedAni;
        onDelayInfoChanged += UpdateView;
        ModelBinder.BindProp(ModelPropKey.UserEnergy.ToString(), OnInfoChanged);
        ModelBinder.BindProp(ModelPropKey.UserUnlimitedEnergy.ToString(), OnUnlimitedChanged);
        // Starts with the heart group hidden; UpdateView turns it on once the unlimited timer
        // reads zero or less.
        icon.parent.gameObject.SetActive(false);
        _effectView = GetComponent<UIElementEffect>();
    }

	void OnDestroy()
	{
        onDelayComplete -= PlayArrivedAni;
        onDelayInfoChanged -= UpdateView;
        ModelBinder.UnbindProp(ModelPropKey.UserEnergy.ToString(), OnInfoChanged);
        ModelBinder.UnbindProp(ModelPropKey.UserUnlimitedEnergy.ToString(), OnUnlimitedChanged);
	}

    public void PlayArrivedAni()
    {
        var effect = AssetUtility.InstantiatePrefab("Effects/Particle/Gold/Gold_arrived");
        effect.transform.position = icon.position;
		AssetUtility.PoolDestroy(effect, 1);
    }

    public void OnInfoChanged(object changeValue)
    {
        UpdateView();
    }

	public void OnUnlimitedChanged(object changeValue)
	{
        UpdateView();
	}

	public void UpdateView()
    {
        if (!UserInfo.Current.IsActive)
        {
            return;
        }

        var userModel = QuabeRex.Singleton<GameManager>.Instance.User;

        int unLimitEnergyRemainTime = userModel.EnergyStatus.UnLimitEnergyRemainTime;
        int realEnegy = userModel.EnergyStatus.RealEnegy;

        // Entries whose Check() is false are still pending, so their amounts are taken off. For
        // example, 600 of unlimited time with a pending delivery of 600 shows 0 and falls through
        // to the heart display.
        foreach (var eachLoadingInfo in DelayInfo)
        {
            if (!eachLoadingInfo.Check())
            {
                unLimitEnergyRemainTime -= eachLoadingInfo.Value.time;
                realEnegy -= eachLoadingInfo.Value.num;
            }
        }
        if (unLimitEnergyRemainTime > 0)
        {
            unlimitedEnergyIcon.gameObject.SetActive(true);
            icon.parent.gameObject.SetActive(false);
            if (heartCoolDown != null)
            {
                heartCoolDown.text = UserInfo.FormatUnlimitedTime(unLimitEnergyRemainTime);
            }
        }
        else
        {
            // Only toggles when the heart group is hidden, so repeated refreshes in heart mode
            // skip the redundant SetActive calls.
            if (!icon.parent.gameObject.activeSelf)
            {
                unlimitedEnergyIcon.gameObject.SetActive(false);
                icon.parent.gameObject.SetActive(true);
            }
            if (heartNum != null)
            {
                heartNum.text = string.Format("{0}", realEnegy);
            }
            if (heartCoolDown != null)
            {
                // At exactly the configured maximum, the timer slot shows the localized full label
                // instead of a countdown.
                if (CommonConfig.energyMax == realEnegy)
                {
                    heartCoolDown.text = LangConfig.Current.GetLangByKey("fullHeart.full.num");
                }
                else
                {
                    heartCoolDown.text = StringUtil.FormatTime(userModel.EnergyStatus.lastEnergyCount);
                }
            }
        }

    }

    public Vector3 GetPropFlyTargetPos()
    {
        Vector3 localPos = icon.localPosition;
        if(_effectView != null)
        {
            // Removes the displacement the element effect currently applies, so flying props aim
            // where the icon rests. For example, original (0,0) and current (0,12) shift the
            // target down by 12.
            localPos -= _effectView.EffectViewCurrLocalPosition - _effectView.EffectViewOriginalLocalPosition;
        }
		return icon.parent.TransformPoint(localPos);
    }
}
