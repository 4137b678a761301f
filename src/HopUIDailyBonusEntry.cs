/*
 * Map button for the daily bonus. While the daily bonus cutscene plays, it marks today's tip as
 * shown and treats a click on the map object or imagination bubble with id "C1" as a button click.
 * Those listeners are removed when the cutscene finishes or the entry is destroyed. A click opens
 * the daily bonus popup after skipping that cutscene if it exists, unless a box overlay is up.
 * Claim hides the button unless the cheat that keeps it open is active.
 */
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;
using CinemaDirector;

public class HopUIDailyBonusEntry : MapButtonEntry
{
	public const string CUTSCENE_NAME = "dailyBonus_1";
	public const string ASSET_BUNDLE_NAME = "dailybonus.ab";

	public static HopUIDailyBonusEntry Instance;

	public int dayIndex = 1;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		EventManager.RegisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneStartEvent, OnCutsceneStart);
		EventManager.RegisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
	}

	private void Start()
	{
		var items = HopDailyBonusConfig.Current.GetAwardAtDay(Singleton<GameManager>.Instance.User.dailybonus.dayIndex).awailableItems;
	}

	private void OnDestroy()
	{
		EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneStartEvent, OnCutsceneStart);
		EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
		// Also removes the click listeners in case the cutscene never reached its finish event.
		UnregisterTiffanyClickEvent();
	}

	private void OnCutsceneStart(Cutscene cutscene, CutsceneStartType startType)
	{
		if (cutscene.name == CUTSCENE_NAME)
		{
			Singleton<GameManager>.Instance.User.dailybonus.MarkHasShowTipToday();
			// These listeners exist only between the cutscene's start and finish events, through
			// UnregisterTiffanyClickEvent.
			EventManager.RegisterEvent<string>("MAP_OBJECT_ON_CLICK", OnMapObjectClick);
			EventManager.RegisterEvent<string>(ImaginationBubble.OnClickEvent, OnImaginationBubbleClick);
		}
	}

	private void OnCutsceneFinished(Cutscene cutscene, CutsceneStartType startType)
	{
		if (cutscene.name == CUTSCENE_NAME)
		{
			UnregisterTiffanyClickEvent();
		}
	}

	private void UnregisterTiffanyClickEvent()
	{
		EventManager.UnregisterEvent<string>("MAP_OBJECT_ON_CLICK", OnMapObjectClick);
		EventManager.UnregisterEvent<string>(ImaginationBubble.OnClickEvent, OnImaginationBubbleClick);
	}

	private void OnImaginationBubbleClick(string arg)
	{
		if (arg == "C1")
			OnClick();
	}

	private void OnMapObjectClick(string name)
	{
		if (name == "C1")
			OnClick();
	}

	public override void OnClick()
	{
		// 在弹出宝箱界面状态也不允许弹出
		if (UIBoxOverlay.HasBox())
		{
			return;
		}

		base.OnClick();
		// The skip is attempted only when the cutscene manager returns a cutscene with this name.
		Cutscene c = CutsceneManager.Current.Get(CUTSCENE_NAME);
		if (c != null)
		{
			c.Skip();
		}

		PopupPanelManager.Current.ShowDailyBonus();
	}

	public void Claim()
	{
		if (Singleton<GameManager>.Instance != null)
		{
			// The cheat is checked only when the GameManager exists. Without it, the button is
			// always hidden.
			if (Singleton<GameManager>.Instance.IsCheat && CheatPanel.dailyBonusAlwaysOpen)
			{
				return;
			}
		}

		Hide(false);
	}


	public void OnAssetDownloadComplete(AssetInfo info)
	{
		if (info.name == ASSET_BUNDLE_NAME)
		{
		}
	}
}
