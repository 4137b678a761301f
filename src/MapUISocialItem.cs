/*
 * One pooled cell of the social grid, showing a friend's icon, name and level, with send-gift and
 * visit buttons. MapUISocial assigns the model and index and calls UpdateUI each time the cell is
 * reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapUISocialItem : MonoBehaviour
{
	private FriendModel _model;

	public int index;

	[HideInInspector]
	public MapUISocial box;

	public HeadIcon headIcon;

	public Text fullName;

	public Text levelText;

	public Button sendGiftButton;

	public GameObject sendedObj;

	public Button visitButton;

	/// <summary>
	/// Assigning a model hooks its server-reply callback to this cell, so a finished gift request
	/// redraws the gift state.
	/// </summary>
	public FriendModel model
	{
		get
		{
			return _model;
		}
		set
		{
			_model = value;
			_model.waitingServerOverEvent = WatingServerOver;
		}
	}

	private void Awake()
	{
		sendGiftButton.onClick.AddListener(delegate
		{
			if (QuabeRex.Singleton<NetworkStatus>.Instance.IsConnectivityWithFailedNotice())
			{
				// The button stays disabled and the model stays marked as waiting until the server
				// reply triggers RefreshGiftState.
				sendGiftButton.interactable = false;
				model.WaitingServer = true;
				QuabeRex.Singleton<GameManager>.Instance.User.SendGift(model, SysteItemType.Energy, 0, SocialTrackSource.SocialPanel);
			}
		});
		visitButton.onClick.AddListener(delegate
		{
			HopEnvController.Current.StartVisit(model.Id);
		});
	}

	private void WatingServerOver()
	{
		RefreshGiftState();
	}

	public void RefreshGiftState()
	{
		// Unity's == is true for a destroyed cell, which a late server reply can still reach.
		if (this == null)
		{
			return;
		}
		if (model.GiftSended)
		{
			sendedObj.SetActive(true);
			sendGiftButton.gameObject.SetActive(false);
		}
		else
		{
			sendedObj.SetActive(false);
			sendGiftButton.gameObject.SetActive(true);
			sendGiftButton.interactable = !model.WaitingServer;
		}
	}

	public void UpdateUI()
	{
		RefreshGiftState();
		headIcon.SetFaceBookId(model.FbId, Tracker.GetFacebookPicLocation.SocialPanel, model.AvatarId);
		fullName.text = model.AutomaticName;
		levelText.text = string.Empty + model.MaxLevel;
	}
}
