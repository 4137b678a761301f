/*
 * Map button with a countdown for the current diamond shop gift. The remaining time comes from
 * DiamondShopBox.GetLeftTime. Update rewrites the label only when the whole second changes and
 * polls the time while it is positive, calling DiamondShopBox.CheckNewGift once it runs out.
 * DiamondGiftStateEvent shows or hides the button, and resuming the app refreshes the time and
 * checks for a new gift.
 */
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class HopUIDiamondGiftEntry : MapButtonEntry
{
	public Text text_time;

	#region 用于Diamond界面显示倒计时
	private float leftTime = 0;
	private int LeftTimeShowing = 0;
	#endregion

	protected override void Awake()
	{
		base.Awake();
		EventManager.RegisterEvent<bool>(DiamondShopBox.DiamondGiftStateEvent, CheckGift);

		if(DiamondShopBox.CurrentGift != null)
		{
			leftTime = DiamondShopBox.GetLeftTime(DiamondShopBox.CurrentGift.iapKey);
			if (leftTime >= Mathf.Epsilon)
			{
				Show(false);
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if(state != State.Hide)
		{
			int tick = Mathf.FloorToInt(leftTime);
			// The label changes once per whole second. For example, 59.7 and 59.2 both floor to
			// 59, so the text is rewritten only when the value reaches 58.
			if(LeftTimeShowing != tick)
			{
				LeftTimeShowing = tick;
				text_time.text = UserInfo.FormatUnlimitedTime(tick);
			}
		}

		// Once leftTime reaches 0, polling stops. Only a click, the gift state event or an app
		// resume sets it again.
		if(leftTime > 0)
		{
			if (DiamondShopBox.CurrentGift != null)
			{
				leftTime = DiamondShopBox.GetLeftTime(DiamondShopBox.CurrentGift.iapKey);
				if (leftTime <= Mathf.Epsilon)
				{
					DiamondShopBox.CheckNewGift(true);
				}
			}
			else
			{
				leftTime = 0;
			}
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		if (DiamondShopBox.CurrentGift != null)
		{
			leftTime = DiamondShopBox.GetLeftTime(DiamondShopBox.CurrentGift.iapKey);
			// A gift that has expired by the time of the click triggers a new-gift check instead
			// of the sale popup.
			if (leftTime <= Mathf.Epsilon)
			{
				DiamondShopBox.CheckNewGift(true);
			}else
			{
				PopupPanelManager.Current.ShowSaleGiftBoxUI(DiamondShopBox.CurrentGift, "ClickBtn");
			}
		}
	}

	private void OnDestroy()
	{
		EventManager.UnregisterEvent<bool>(DiamondShopBox.DiamondGiftStateEvent, CheckGift);
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			if(DiamondShopBox.CurrentGift != null)
			{
				leftTime = DiamondShopBox.GetLeftTime(DiamondShopBox.CurrentGift.iapKey);
			}

			DiamondShopBox.CheckNewGift(true);
		}
	}
	private void CheckGift(bool isOpen)
	{
		if(isOpen)
		{
			if(DiamondShopBox.CurrentGift != null)
			{
				leftTime = DiamondShopBox.GetLeftTime(DiamondShopBox.CurrentGift.iapKey);
				Show(false);
			}
			
		}else
		{
			Hide(false);
		}
	}
}
