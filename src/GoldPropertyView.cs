/*
 * Shows the player's cash, minus amounts still pending in the base view's delivery list, and
 * refreshes when the bound cash property or that list changes. When a delivery completes,
 * PlayArrivedAni swaps the static icon for a one-shot Spine animation and spawns an arrival
 * particle and a coin sound. Update counts the animation's 0.667 remaining time down and then
 * swaps the static icon back.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex;
using QuabeRex.Utils;


/// <summary>
/// 货币的显示
/// </summary>
public class GoldPropertyView : PropertyView<int>
{
    public Text text;

    public Transform icon;

    private SkeletonGraphic _iconAnim;

    private float _animationOverRemainTime;

    [SerializeField]
    private GameObject _iconUI;

    private UIElementEffect _effectView;
    void Awake()
    {
        onDelayComplete += PlayArrivedAni;
        onDelayInfoChanged += UpdateView;
        _iconAnim = icon.GetComponent<SkeletonGraphic>();
        ModelBinder.BindProp(ModelPropKey.UserCash.ToString(), OnInfoChanged);
        _iconUI.SetActive(true);
        _iconAnim.gameObject.SetActive(false);
        _effectView = GetComponent<UIElementEffect>();
    }

	void OnDestroy()
	{
        onDelayComplete -= PlayArrivedAni;
        onDelayInfoChanged -= UpdateView;
        ModelBinder.UnbindProp(ModelPropKey.UserCash.ToString(), OnInfoChanged);
	}

    public void PlayArrivedAni()
    {
        if(_iconAnim != null){
            _iconAnim.gameObject.SetActive(true);
            // With no animation state, the Spine object is hidden again, leaving the static icon
            // visible and the countdown untouched.
            if(_iconAnim.AnimationState == null){
                _iconAnim.gameObject.SetActive(false);
            }else{
                _iconUI.SetActive(false);
                _iconAnim.AnimationState.SetAnimation(0,"gold_arrived",false);
                _animationOverRemainTime = 0.667f;
            }
        }


        var effect = AssetUtility.InstantiatePrefab("Effects/Particle/Gold/Gold_arrived");
        // When the particle prefab cannot be created, the method returns before the coin sound
        // plays.
        if(effect == null){
            return;
            
        }
        effect.transform.position = icon.position;
        AssetUtility.PoolDestroy(effect, 1);

        SoundManager.Instance.GainCoins();
    }

    public void OnInfoChanged(object changeValue)
    {
        UpdateView();
    }

    public void UpdateView()
    {
        UserModel user = QuabeRex.Singleton<GameManager>.Instance.User;
        if (user == null) {
            return;
        }

        int goldValue = user.Cash;

        foreach (var eachLoadingInfo in DelayInfo)
        {
            if (!eachLoadingInfo.Check())
            {
                // Pending deliveries are subtracted so the number only rises as each one lands.
                // For example, cash 500 with a pending 100 shows 400.
                goldValue -= eachLoadingInfo.Value;
            }
        }
        text.text = StringUtil.FormatNum(goldValue,6);
    }

	public override void Update()
	{
		base.Update();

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
        if(_effectView != null){
            localPos -= _effectView.EffectViewCurrLocalPosition - _effectView.EffectViewOriginalLocalPosition;
        }
		return icon.parent.TransformPoint(localPos);
	}
}
