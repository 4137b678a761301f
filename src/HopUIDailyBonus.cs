/*
 * Daily bonus popup with five day cells and an animated box. On show it destroys any leftover box,
 * sets the cells from the day in the cycle, builds a fresh box prefab and caches the day indices
 * for tracking. Claim reads the day's config and grants each award. It queues delayed counter
 * updates for the diamond, energy and star views, hides the map entry and hands the config's
 * cutscene to the map. It then opens the gift view at the box's parent before hiding itself.
 */
using UnityEngine;
using System.Collections.Generic;
using CinemaDirector;
using QuabeRex;
using Spine.Unity;

public class HopUIDailyBonus : PopupPanel
{
	const string SKIN_1 = "bao_1";
	const string SKIN_2 = "bao_2";

	[SerializeField]
	private RectTransform boxAnimationContainer;
	private SkeletonGraphic _boxAnimation;
	private int dayIndex;
	private int dayIndexInCycle;

	/// <summary>
	/// Must hold five cells, because RefreshCells indexes 0 to 4.
	/// </summary>
	[SerializeField]
	private HopUIDailyBonusCell[] _cells = new HopUIDailyBonusCell[5];

	protected override void OnShowEffectStart()
	{
		base.OnShowEffectStart();
		// Only the first child is destroyed, which removes the one box built by the previous show
		// before ResetBoxTrans adds a new one.
		if (boxAnimationContainer.transform.childCount > 0) Destroy(boxAnimationContainer.transform.GetChild(0).gameObject);
		RefreshCells();
		ResetBoxTrans();

		// Cached here, so the hide tracking reports the values read when the popup was shown.
		dayIndex = Singleton<GameManager>.Instance.User.dailybonus.dayIndex;
		dayIndexInCycle = Singleton<GameManager>.Instance.User.dailybonus.dayIndexInCycle;
		Tracker.Instance.TrackDailybonus(DailyBonusTrackAction.ShowBox, dayIndex, dayIndexInCycle, string.Empty);
	}

	protected override void OnHideEffectStart()
	{
		base.OnHideEffectStart();
		Tracker.Instance.TrackDailybonus(DailyBonusTrackAction.HideBox, dayIndex, dayIndexInCycle, string.Empty);
	}

	protected override void OnHideEffectDone()
	{
		base.OnHideEffectDone();
		_boxAnimation = null;
	}

	private void ResetBoxTrans()
	{
		var boxBundle = AssetUtility.InstantiatePrefab("UIRewardAnimation/DailyBonusBox");
		var boxTrans = boxBundle.GetComponent<RectTransform>();
		boxTrans.SetParent(boxAnimationContainer);
		boxTrans.anchoredPosition3D = Vector3.zero;
		boxTrans.anchoredPosition = Vector2.zero;
		boxTrans.localRotation = Quaternion.identity;
		boxTrans.localScale = Vector3.one;
		_boxAnimation = boxBundle.GetComponentInChildren<SkeletonGraphic>();
		// Day 5 of the cycle uses the second skin, and every other day uses the first.
		_boxAnimation.Skeleton.SetSkin(Singleton<GameManager>.Instance.User.dailybonus.dayIndexInCycle == 5 ? SKIN_2 : SKIN_1);
	}

	public void ClosePanel()
	{
		PopupPanelManager.Current.HideDailyBonus(this, PopupPanelCloseType.Close);
	}
	
	public void Claim()
	{
		// Read and tracked before dailybonus.Claim(awardItems), so config and tracking refer to the day
		// being claimed.
		HopDailyBonusConfigItem config = HopDailyBonusConfig.Current.GetAwardAtDay(Singleton<GameManager>.Instance.User.dailybonus.dayIndex);
		List<SystemAwardItem> awardItems = config.awailableItems;
		Tracker.Instance.TrackDailybonus(DailyBonusTrackAction.ClaimReward, dayIndex, dayIndexInCycle, config.GetRewardString());
		Singleton<GameManager>.Instance.User.dailybonus.Claim(awardItems);
		// Only the last item of each type keeps its delay info. Energy and unlimited energy share
		// one slot, so the later one wins.
		PropertyViewDelayInfo<int> diamondDelayInfo = null;
		PropertyViewDelayInfo<EnergyStruct> energyDelayInfo = null;
		PropertyViewDelayInfo<int> starDelayInfo = null;
		for (int i = 0; i < awardItems.Count; i++)
		{
			SystemAwardItem item = awardItems[i]; 
			Singleton<GameManager>.Instance.User.GetAward(item, TrackGotSource.DailyBonus);
			if (item.type == SysteItemType.Diamond)
				diamondDelayInfo = UserInfo.Current.goldPropertyView.AddDelayInfo(float.MaxValue, item.num, false);
			else if (item.type == SysteItemType.Energy)
				energyDelayInfo = UserInfo.Current.energyPropertyView.AddDelayInfo(float.MaxValue, new EnergyStruct(item.num, 0), false);
			else if (item.type == SysteItemType.UnlimitEnergy)
				energyDelayInfo = UserInfo.Current.energyPropertyView.AddDelayInfo(float.MaxValue, new EnergyStruct(0, item.num), false);
			else if (item.type == SysteItemType.Star)
				starDelayInfo = UserInfo.Current.starPropertyView.AddDelayInfo(float.MaxValue, item.num, false);
		}
		// A HopUIDailyBonusEntry must exist in the scene. Otherwise FindObjectOfType returns null
		// and the call fails.
		FindObjectOfType<HopUIDailyBonusEntry>().Claim();
		if (MapManager.Current != null)
		{
			MapManager.Current.NextCutsceneId = config.CutsceneId;
		}
		// _boxAnimation is cleared in OnHideEffectDone, so the gift view must be opened here,
		// before HideDailyBonus starts the hide.
		PopupPanelManager.Current.ShowOpenGiftView(new OpenGiftView.Data(awardItems, _boxAnimation.transform.parent, diamondDelayInfo, energyDelayInfo, starDelayInfo));
		PopupPanelManager.Current.HideDailyBonus(this, PopupPanelCloseType.OK);
	}

	/// <summary>
	/// 根据档期礼包的状态，刷新所有的的礼包格子
	/// </summary>
	public void RefreshCells()
	{
		// For day d of the cycle, cells below d-1 are opened, cell d-1 is selected and the rest
		// are closed. For example, day 3 gives opened, opened, selected, closed, closed. A day of
		// 0 or less leaves all five closed.
		for (int i = 0; i < 5; i++)
		{
			if (i < Singleton<GameManager>.Instance.User.dailybonus.dayIndexInCycle - 1)
			{
				_cells[i].SetState(HopUIDailyBonusCell.State.Opened);
			}
			else if (i == Singleton<GameManager>.Instance.User.dailybonus.dayIndexInCycle - 1)
			{
				_cells[i].SetState(HopUIDailyBonusCell.State.CurrentDaySelected);
			}
			else
			{
				_cells[i].SetState(HopUIDailyBonusCell.State.Closed);
			}
		}
	}

	public override bool CanEscape()
	{
		if (!base.CanEscape())
		{
			return false;
		}

		ClosePanel();
		return true;
	}
}
