/*
 * Shows the player's star count, minus pending deliveries from the base view, and refreshes when
 * the star property or that list changes. Arrivals play a one-shot Spine animation, a particle and
 * a star sound, with Update restoring the static icon after 0.667 seconds. Decrease separately
 * shows a fading negative number over the count, driven by Update; it changes only the display,
 * not the stored stars.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex;
using QuabeRex.Utils;


/// <summary>
/// 货币的显示
/// </summary>
public class StarPropertyView : PropertyView<int>
{
	public Text text;

    public Transform icon;

    private float _animationOverRemainTime;

    [SerializeField]
    private SkeletonGraphic _iconAnim;

    [SerializeField]
    private GameObject _iconUI;

    private UIElementEffect _effectView;
	void Awake()
	{
		onDelayComplete += PlayArrivedAni;
		onDelayInfoChanged += UpdateView;
		ModelBinder.BindProp(ModelPropKey.UserStar.ToString(), OnInfoChanged);
        // The decrease label starts hidden; Update only animates it while it is active.
        decreaseNumEff.gameObject.SetActive(false);
        _iconUI.SetActive(true);
        _iconAnim.gameObject.SetActive(false);
        _effectView = GetComponent<UIElementEffect>();
	}

	void OnDestroy()
	{
		onDelayComplete -= PlayArrivedAni;
		onDelayInfoChanged -= UpdateView;
		ModelBinder.UnbindProp(ModelPropKey.UserStar.ToString(), OnInfoChanged);
	}

	public void PlayArrivedAni()
	{
        if(_iconAnim != null){
            _iconAnim.gameObject.SetActive(true);
            if(_iconAnim.AnimationState == null){
                _iconAnim.gameObject.SetActive(false);
            }else{
                _iconUI.SetActive(false);
                _iconAnim.AnimationState.SetAnimation(0,"star_arrived",false);
                _animationOverRemainTime = 0.667f;
            }
        }
		var effect = AssetUtility.InstantiatePrefab("Effects/Particle/Gold/Gold_arrived");
		effect.transform.position = icon.position;
		AssetUtility.PoolDestroy(effect, 1.5f);
        SoundManager.Instance.GainStar();
	}

	public void OnInfoChanged(object changeValue)
	{
		UpdateView();
	}

	public void UpdateView()
	{
		UserModel user = QuabeRex.Singleton<GameManager>.Instance.User;
		if (user == null)
		{
			return;
		}

		int goldValue = user.StarInfo.Star;

		foreach (var eachLoadingInfo in DelayInfo)
		{
			if (!eachLoadingInfo.Check())
			{
				goldValue -= eachLoadingInfo.Value;
			}
		}
		text.text = StringUtil.FormatNum(goldValue, 2);
	}

	public void Decrease(int num)
	{
		// Zero or negative amounts are ignored; a new call while one is showing restarts the fade.
		if (num <= 0)
		{
			return;
		}
		dereaseTime = 0;
        decreaseNumEff.text = (-num).ToString();
        decreaseNumEff.gameObject.SetActive(true);
        // Alpha starts at 0 so the curve controls the fade from the first frame.
        decreaseNumEff.color = new Color(decreaseNumEff.color.r,decreaseNumEff.color.g,decreaseNumEff.color.b,0);


	}

    public Text decreaseNumEff;
    public AnimationCurve dereaseAlphaCurve;
	private float dereaseTime;


	public override void Update()
	{
		base.Update();
        if(decreaseNumEff.gameObject.activeInHierarchy){
            dereaseTime += Time.deltaTime;
            decreaseNumEff.color = new Color(decreaseNumEff.color.r, decreaseNumEff.color.g, decreaseNumEff.color.b, 
                dereaseAlphaCurve.Evaluate(dereaseTime/2));
            if (dereaseTime >= 2)
            {
                decreaseNumEff.gameObject.SetActive(false);
            }
        }
        if (_animationOverRemainTime > 0)
        {
            _animationOverRemainTime -= Time.deltaTime;
            if (_animationOverRemainTime <= 0)
            {
                _iconUI.SetActive(true);
                _iconAnim.gameObject.SetActive(false);
            }
        }
	}

    public Vector3 GetPropFlyTargetPos()
    {
        Vector3 localPos = icon.localPosition;
        if (_effectView != null)
        {
            localPos -= _effectView.EffectViewCurrLocalPosition - _effectView.EffectViewOriginalLocalPosition;
        }
        return icon.parent.TransformPoint(localPos);
    }

}
