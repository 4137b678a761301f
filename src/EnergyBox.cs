/*
 * Popup that shows the player's energy: a full view, or a countdown view with a diamond purchase.
 * The ask and send friend buttons are shown only when the Facebook helper is active. Awake binds
 * UpdateView, through OnInfoChanged, to changes of the user-energy model property, and OnDestroy
 * unbinds it. OnShowEffectStart takes the EnergyBoxInfo from the popup animation data. OnBuy, the
 * friend actions and CheckClose later pass that info on or inspect it. Every exit calls
 * PopupPanelManager.HideEnergyBox, and CheckClose picks the Recover or Normal way from where the
 * box was opened.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;
using QuabeRex.Utils;

public class EnergyBox : PopupPanel
{
	private RectTransform _mainContentRect;

	public GameObject fullView;
	public GameObject countdownView;
	public GameObject titleFull;
	public GameObject titleCountDown;
	public Text countdownText;
	public Text countdownBuyButtonCostText;

	public GameObject countdownAskButton;
	public GameObject fullSendButton;

	public FlyProp flyProp;

	private EnergyBoxInfo _energyBoxInfo;

	[SerializeField]
	private AdsButtonEnergy _adsButton;

	/// <summary>
	/// UpdateView sets the main content height to panelHeight1 when energy is full and to
	/// panelHeight2 during the countdown. The width keeps its laid-out value.
	/// </summary>
	public float panelHeight1 = 809;
	public float panelHeight2 = 930;

	public void OnInfoChanged(object changeValue)
	{
		UpdateView();
	}

	protected override void Awake()
	{
		base.Awake();
		// mainContent must be a RectTransform. Otherwise this is null and the height change in
		// UpdateView fails.
		_mainContentRect = mainContent as RectTransform;

		var lang = LangConfig.Current;
		// The cost label is written only once here, so it shows the configured price as it was at
		// Awake.
		countdownBuyButtonCostText.text = string.Format("{0}", CommonConfig.diamondPriceOfFullEnergy);

		// The binding is made in Awake rather than on show, so energy changes refresh the view for
		// the object's whole life until OnDestroy removes it.
		ModelBinder.BindProp(ModelPropKey.UserEnergy.ToString(), OnInfoChanged);

		var hasFB = FacebookHelper.Instance.active;
		fullSendButton.SetActive(hasFB);
		countdownAskButton.SetActive(hasFB);
	}

	protected override void OnDestroy()
	{
		ModelBinder.UnbindProp(ModelPropKey.UserEnergy.ToString(), OnInfoChanged);
		base.OnDestroy();
	}

	protected override void OnShowEffectStart()
	{
		base.OnShowEffectStart();
		_adsButton.CheckVisibleAndSetActive(true);
		flyProp.gameObject.SetActive(true);
		// The popup must be shown with EnergyBoxInfo data, because CheckClose reads backType from
		// it and the friend and shop actions pass it on.
		_energyBoxInfo = _popupPanelAnimInfo.data as EnergyBoxInfo;
		UpdateView();
	}

	private void UpdateView()
	{
		var energyStatus = Singleton<GameManager>.Instance.User.EnergyStatus;
		var lang = LangConfig.Current;
		if (energyStatus.IsFull)
		{
			fullView.SetActive(true);
			countdownView.SetActive(false);
			titleFull.SetActive(true);
			titleCountDown.SetActive(false);

			_mainContentRect.sizeDelta = new Vector2(_mainContentRect.sizeDelta.x, panelHeight1);
		}
		else
		{
			fullView.SetActive(false);
			countdownView.SetActive(true);
			titleFull.SetActive(false);
			titleCountDown.SetActive(true);

			// The countdown text is only rewritten when UpdateView runs, which is on show and on
			// each user-energy change notification.
			countdownText.text = StringUtil.FormatTime(energyStatus.lastEnergyCount);

			_mainContentRect.sizeDelta = new Vector2(_mainContentRect.sizeDelta.x, panelHeight2);
		}
	}

	public void OnBuy()
	{
		var user = Singleton<GameManager>.Instance.User;
		int price = CommonConfig.diamondPriceOfFullEnergy;
		// The test is strictly greater, so having exactly the price is enough. For example, a
		// price of 10 with 10 cash buys.
		if (price > user.Cash)
		{
			// Without enough diamonds, the shop opens with this box's type and info, and the
			// energy box is hidden with Recover and the Diamond goto reason.
			PopupPanelManager.Current.ShowDiamondShopBox(
				new DiamondShopBoxInfo(PaySourceVia.EnergyBox, _energyBoxInfo, typeof(EnergyBox), "Coins"));
			PopupPanelManager.Current.HideEnergyBox(this, PopupPanelWayType.Recover, PopupPanelCloseType.Goto, EnergyBoxGotoType.Diamond.ToString());
		}
		else
		{
			user.ReduceCash(price, UseCashSourceType.EnergyBuy, "-1");
			// The flying reward shows the gain, not the new total. For example, energy 2 filled to
			// 5 makes flyProp show 3.
			var oldEnergy = user.EnergyStatus.Energy;
			Singleton<GameManager>.Instance.User.EnergyStatus.FullEnergy();
			var newEnergy = user.EnergyStatus.Energy;
			var awardEnergy = newEnergy - oldEnergy;
			flyProp.item.num = awardEnergy;
			flyProp.Fly();

			// CheckClose with the OK type decides where the player goes after the purchase.
			CheckClose(PopupPanelCloseType.OK);
		}

	}

	public void OnAskFriends()
	{
		PopupPanelManager.Current.ShowSendMessageBox(new SendMessageInfo(typeof(EnergyBox), _energyBoxInfo, FriendActionType.Ask, UserModel.GetSystemId(SysteItemType.Energy)));
		PopupPanelManager.Current.HideEnergyBox(this, PopupPanelWayType.Recover, PopupPanelCloseType.Goto, EnergyBoxGotoType.AskFriend.ToString());
	}

	public void OnSendFriends()
	{
		PopupPanelManager.Current.ShowSendMessageBox(new SendMessageInfo(typeof(EnergyBox), _energyBoxInfo, FriendActionType.Send, UserModel.GetSystemId(SysteItemType.Energy)));
		PopupPanelManager.Current.HideEnergyBox(this, PopupPanelWayType.Recover, PopupPanelCloseType.Goto, EnergyBoxGotoType.AskFriend.ToString());
	}

	private void CheckClose(PopupPanelCloseType type)
	{
		var way = PopupPanelWayType.Recover;
		// When opened from the level start, the box is hidden with Recover. If energy is now above
		// zero, the start box for the same level is shown again; otherwise, in a level scene, the
		// game returns to the map. Any other origin hides with Normal.
		if (_energyBoxInfo.backType == typeof(LevelStart))
		{
			if (Singleton<GameManager>.Instance.User.EnergyStatus.Energy > 0)
			{
				PopupPanelManager.Current.ShowStartBox(LevelStart.LevelId, PopupPanelWayType.Recover, ShowStartBoxReason.keepSameReason);
			}
			else if (Singleton<GameManager>.Instance.isLevelScene())
			{
				Singleton<GameManager>.Instance.GotoMapScene();
			}
		}
		else
		{
			way = PopupPanelWayType.Normal;
		}
		PopupPanelManager.Current.HideEnergyBox(this, way, type);
	}

	public void OnClose()
	{
		CheckClose(PopupPanelCloseType.Close);
	}

	/// <summary>
	/// Escape is treated as a close through CheckClose and reports that it was handled. If the base
	/// refuses, nothing happens.
	/// </summary>
	public override bool CanEscape()
	{
		if (!base.CanEscape())
		{
			return false;
		}

		OnClose();
		return true;
	}
}
