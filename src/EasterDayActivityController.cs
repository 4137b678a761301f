/*
 * Runs a timed event in which the player collects eggs, from map pickups and level wins, toward a
 * cap of five; reaching the cap grants a timed unlimited-energy award and resets the count.
 * SetConfigData and SetUserModelData load the open and close times and the saved progress, and
 * CheckOpen turns them into a seconds-left countdown. Refresh ticks that countdown down in whole
 * seconds and closes the event when it reaches zero. Map-scene hooks, cutscene callbacks and
 * event-bus handlers keep the map entry button, egg counter, level-button decoration and map eggs
 * in step with that state. Init registers the egg-found and environment handlers that Close later
 * unregisters.
 */
using CinemaDirector;
using QuabeRex;
using QuabeRex.Actions;
using QuabeRex.Utils;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EasterDayActivityController : IActivityController
{
	/// <summary>
	/// Eggs needed for one energy award; AddEgg compares the stored count against it. The level
	/// reward UI keeps its own copy of five in _maxEggCount, so the two must change together.
	/// </summary>
	public const int MAX_EGG = 5;
	/// <summary>
	/// Length of the unlimited-energy award, passed both to the shared award item and to the
	/// pending entry on the energy display.
	/// </summary>
	public const int ENEGY_TIME = 3600;
	public const string MAP_EGG_PREFAB = "Activity/EasterDay/Mapegg";
	public const string LV_REWARD_UI_PREFAB = "Activity/EasterDay/LvRewardsEggInfo";

	/// <summary>
	/// Raised with the egg's screen position and skin name; Init subscribes FoundAnEggInMap and
	/// Close unsubscribes it.
	/// </summary>
	public const string FoundAnEggInMapEvent = "EasterDayActivityController.FoundAnEggInMapEvent";

	private const string _AB_NAME = "";
	private const string _CUTSCENE_OPEN = "E_EasterStart";
	private const string _CUTSCENE_CLOSE = "E_EasterEnd";

	private ActivityConfig _config = new ActivityConfig();
	private EasterDayActivityUserModel _userModel = new EasterDayActivityUserModel();

	/// <summary>
	/// Shared award item, granted in AddEgg and also shown and flown by the level reward UI.
	/// </summary>
	public static SystemAwardItem ENEGY_AWARD_ITEM = new SystemAwardItem(SysteItemType.UnlimitEnergy, 0, ENEGY_TIME);

	/// <summary>
	/// Skin names chosen at random for eggs that do not come from the map (level wins and
	/// AddOneAgg).
	/// </summary>
	private static string[] _EGG_SKINS = new string[] { "1", "2", "3", "4", "5" };

	/// <summary>
	/// Delay entry put on the energy property view when the award is granted. It stays until
	/// ClearEnergy runs on the next scene entry or the level reward UI removes it after the energy
	/// icon flies. OnMapEggFlyComplete also needs it to be non-null before it shows the energy
	/// popup.
	/// </summary>
	public PropertyViewDelayInfo<EnergyStruct> delayInfoEnergy;

	private bool _isDownloadingRes = false;
	/// <summary>
	/// Fractional seconds carried between Refresh calls, so only whole seconds are taken from
	/// timeLeft.
	/// </summary>
	private float _deltaBuff = 0f;
	/// <summary>
	/// Stops CheckMapSceneAutoShow from starting a second cutscene while one plays;
	/// OnCutsceneFinished clears it.
	/// </summary>
	private bool _isPlayingCutScene = false;

	/// <summary>
	/// Set by OnLevelWin and consumed once by ShowLevelReward.
	/// </summary>
	private bool _needShowLevelRewardUI = false;

	public bool IsResReady { get; private set; } = false;

	private bool _isInited = false;

	/// <summary>
	/// The guard keeps repeated calls from registering the handlers twice; Close clears _isInited,
	/// so a later Init registers them again.
	/// </summary>
	public void Init()
	{
		if (!_isInited)
		{
			EventManager.RegisterEvent<Vector3, string>(FoundAnEggInMapEvent, FoundAnEggInMap);
			EventManager.RegisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
			_isInited = true;
			IsResReady = true;
		}
	}

	/// <summary>
	/// Started needs the event not closed and a positive countdown; CheckOpen sets timeLeft to zero
	/// before the open time, and it is negative once past the close time, so both read as Closed.
	/// </summary>
	public ActivityStatus GetActivityStatus()
	{
		if (_userModel.isClosed)
		{
			return ActivityStatus.Closed;
		}
		else
		{
			if (_userModel.timeLeft > 0)
			{
				return ActivityStatus.Started;
			}
			else
			{
				return ActivityStatus.Closed;
			}
		}
	}

	/// <summary>
	/// Stricter than GetActivityStatus: it also requires the opening cutscene to have finished, so
	/// level-side eggs and decorations stay off until the player has seen it.
	/// </summary>
	public ActivityStatus GetActivityStatusInLevel()
	{
		if (_userModel.isClosed)
		{
			return ActivityStatus.Closed;
		}
		else
		{
			if (_userModel.timeLeft > 0 && _userModel.isOpenCutsceneFinished)
			{
				return ActivityStatus.Started;
			}
			else
			{
				return ActivityStatus.Closed;
			}
		}
	}

	public bool GetIsShowAwardsInLevel()
	{
		return GetActivityStatusInLevel() == ActivityStatus.Started;
	}

	public ActivityConfig GetConfig()
	{
		return _config;
	}

	public ActivityUserModel GetUserModel()
	{
		return _userModel;
	}

	/// <summary>
	/// Gives null instead of throwing when the model is not of type T.
	/// </summary>
	public T GetUserModel<T>() where T : ActivityUserModel
	{
		if (_userModel is T)
		{
			return (T)(ActivityUserModel)_userModel;
		}
		else
		{
			return null;
		}
	}

	public void SetConfigData(MTJSONObject data)
	{
		// Load config before user data, because CheckOpen reads OpenTime and CloseTime.
		_config.DeserializeFromJson(data);
		var OpenTimeStr = _config.OpenTime.FromUTCTimestamp().ToLocalTime().ToShortDateString() + " " + _config.OpenTime.FromUTCTimestamp().ToLocalTime().ToLongTimeString();
		var CloseTimeStr = _config.CloseTime.FromUTCTimestamp().ToLocalTime().ToShortDateString() + " " + _config.CloseTime.FromUTCTimestamp().ToLocalTime().ToLongTimeString();
	}

	/// <summary>
	/// The countdown is recomputed right away from the freshly loaded model.
	/// </summary>
	public void SetUserModelData(MTJSONObject data, long serverTime)
	{
		_userModel.DeserializeFromJson(data);
		CheckOpen(serverTime);
	}

	/// <summary>
	/// Derives timeLeft from the close time and the latest refresh time. Example: OpenTime 1000,
	/// CloseTime 5000 and a current time of 3000 give 2000 seconds left; a current time of 900
	/// gives 0 because the event has not opened; a closed model always gives 0.
	/// </summary>
	private void CheckOpen(long serverTime)
	{
		if (_userModel.isClosed)
		{
			_userModel.timeLeft = 0;
		}
		else
		{
			// Raising lastRefreshTime to at least the current UTC time keeps a stale saved value
			// from lengthening the time left.
			_userModel.lastRefreshTime = Math.Max(_userModel.lastRefreshTime, TimeUtil.GetUTCTimestamp(true));
			if (_userModel.lastRefreshTime < _config.OpenTime)
			{
				_userModel.timeLeft = 0;
			}
			else
			{
				_userModel.timeLeft = _config.CloseTime - _userModel.lastRefreshTime;
			}
		}
		var timeLeftStr = _userModel.timeLeft.FromUTCTimestamp().ToLocalTime().ToLongTimeString();
		var lastPutEggsTimeStr = _userModel.lastPutEggsTime.FromUTCTimestamp().ToLocalTime().ToShortDateString() + " " + _userModel.lastPutEggsTime.FromUTCTimestamp().ToLocalTime().ToLongTimeString();
		var curTimeStr = TimeUtil.GetUTCTimestamp().FromUTCTimestamp().ToLocalTime().ToShortDateString() + " " + TimeUtil.GetUTCTimestamp().FromUTCTimestamp().ToLocalTime().ToLongTimeString();
	}

	/// <summary>
	/// Adds the egg first, then launches a flying egg from the pickup's screen point to the entry
	/// button. A delay entry on the counter holds back the new egg from the counter's display until
	/// the egg lands.
	/// </summary>
	private void FoundAnEggInMap(Vector3 ScreenPos, string EggSkinName)
	{
		AddEgg(EggSkinName);
		PropertyViewDelayInfo<int> DelayInfo = null;
		// This is the case where AddEgg has just granted the award and cleared the count to zero
		// while lastEggsCount equals MAX_EGG.
		if (_userModel.eggsCount == 0 && _userModel.lastEggsCount == MAX_EGG)
		{
			// A value of -4 makes the counter show 0 - (-4) = 4 eggs while the last egg is still
			// flying.
			DelayInfo = EasterDayActivityEntryEggCounter.Instance.AddDelayInfo(float.MaxValue, -1 * 4);
		}
		else
		{
			// A value of 1 hides the new egg until it lands; with 3 stored eggs the counter shows
			// 2.
			DelayInfo = EasterDayActivityEntryEggCounter.Instance.AddDelayInfo(float.MaxValue, 1);
		}
		EasterDayActivityMapEggFly newEgg = EasterDayActivityMapEggFly.Create(EggSkinName);
		var canvas = HopEnvController.Current.uiRoot;
		newEgg.transform.SetParent(canvas.transform);
		newEgg.transform.localScale = Vector3.one;
		newEgg.transform.localEulerAngles = Vector3.zero;
		Vector2 temp;
		Vector2 AimPos = canvas.worldCamera.WorldToScreenPoint(EasterDayActivityEntry.Instance.transform.position);
		// Both the pickup point and the entry's screen point are turned into canvas-local
		// positions, which the fly animation uses as start and end.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, ScreenPos, canvas.worldCamera, out temp);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, AimPos, canvas.worldCamera, out AimPos);

		AimPos.x = AimPos.x + 70;
		AimPos.y = AimPos.y - 90;

		newEgg.Play(temp, AimPos, OnMapEggFlyComplete, DelayInfo);

		Tracker.Instance.TrackGetEasterEgg(TrackEasterDayGetEggType.Map);
	}

	/// <summary>
	/// A negative delay value marks the egg that completed a set, and the energy popup is shown
	/// only while the energy award's delay entry still exists. Removing the delay entry afterwards
	/// lets the counter show the true count, and UpdateView shakes it.
	/// </summary>
	private void OnMapEggFlyComplete(EasterDayActivityMapEggFly target, object delayInfo)
	{
		PropertyViewDelayInfo<int> DelayInfo = (PropertyViewDelayInfo<int>)delayInfo;
		if (DelayInfo.Value < 0 && delayInfoEnergy != null)
		{
			PopupPanelManager.Current.ShowEasterDayMapEnegyUI();
		}
		EasterDayActivityEntryEggCounter.Instance.RemoveDelayInfo(DelayInfo);
		EasterDayActivityEntryEggCounter.Instance.UpdateView();
	}

	/// <summary>
	/// On reaching MAX_EGG, the pending energy entry is added before GetAward, then the eggs are
	/// cleared, so the count goes back to zero in the same call.
	/// </summary>
	private void AddEgg(string skin)
	{
		_userModel.AddEgg(skin);
		if (_userModel.eggsCount == MAX_EGG)
		{
			delayInfoEnergy = UserInfo.Current.energyPropertyView.AddDelayInfo(float.MaxValue, new EnergyStruct(0, ENEGY_TIME), true);
			Singleton<GameManager>.Instance.User.GetAward(ENEGY_AWARD_ITEM, TrackGotSource.EventEasterDayActivity);
			_userModel.ClearEggs();
			Tracker.Instance.TrackGetEasterRewards();
		}
	}

	/// <summary>
	/// The entry is shown or hidden on timeLeft alone; the decoration and counter are refreshed
	/// too. Each object is skipped when its Instance is null.
	/// </summary>
	private void UpdateBtnStatus()
	{
		if (_userModel.timeLeft > 0)
		{
			if (EasterDayActivityEntry.Instance != null)
			{
				EasterDayActivityEntry.Instance.Show(false);
			}
		}
		else
		{
			if (EasterDayActivityEntry.Instance != null)
			{
				EasterDayActivityEntry.Instance.Hide(false);
			}
		}
		if (EasterDayActivityLvBtnDeco.Instance != null)
		{
			EasterDayActivityLvBtnDeco.Instance.UpdateView();
		}
		if (EasterDayActivityEntryEggCounter.Instance != null)
		{
			EasterDayActivityEntryEggCounter.Instance.UpdateProgressBar();
		}
	}

	/// <summary>
	/// Eggs are hidden in Visit status and shown in any other, and only while the event has started
	/// and a MapEggManager exists.
	/// </summary>
	private void OnHopEnvStatusChanged(HopEnvStatus status)
	{
		if (GetActivityStatus() == ActivityStatus.Started && MapEggManager.instance != null)
		{
			if (status == HopEnvStatus.Visit)
			{
				MapEggManager.instance.HideEggs();
			}
			else
			{
				MapEggManager.instance.ShowEggs();
			}
		}
	}

	public void ClearEggs()
	{
		_userModel.ClearEggs();
	}

	/// <summary>
	/// Clears leftover pending energy and syncs the button. It builds the map egg object from
	/// Resources only when no MapEggManager exists, then applies the current environment status so
	/// the eggs start shown or hidden.
	/// </summary>
	public void OnEnterMapScene()
	{
		ClearEnergy();
		UpdateBtnStatus();
		if (MapEggManager.instance == null)
		{
			var eggObj = Resources.Load<GameObject>(MAP_EGG_PREFAB);
			var eggClone = UnityEngine.Object.Instantiate<GameObject>(eggObj);
			eggClone.transform.SetParent(MapManager.Current.transform);
			eggClone.transform.localScale = Vector3.one;
			eggClone.transform.localPosition = Vector3.zero;
			eggClone.transform.localEulerAngles = Vector3.zero;
			OnHopEnvStatusChanged(HopEnvController.Current.Status);
		}
	}

	public void OnEnterLevelScene()
	{
		ClearEnergy();
	}

	private void ClearEnergy()
	{
		if (delayInfoEnergy != null)
		{
			UserInfo.Current.energyPropertyView.RemoveDelayInfo(delayInfoEnergy);
			delayInfoEnergy = null;
		}
	}

	/// <summary>
	/// Returns true only when a full tick ran in the map scene. Example of the second buffer:
	/// deltas of 0.4 and 0.7 give 1.1, so 1 second is taken and 0.1 is carried over.
	/// </summary>
	public bool Refresh(float delta)
	{
		if (_userModel.timeLeft <= 0)
		{
			// Before the open time, CheckOpen is rerun each frame so the countdown starts once
			// that time passes.
			if (_userModel.lastRefreshTime < _config.OpenTime)
			{
				CheckOpen(0);
			}
			return false;
		}

		_deltaBuff += delta;
		if (_deltaBuff < 1)
		{
			return false;
		}

		int deltaTime = (int)_deltaBuff;
		_deltaBuff -= deltaTime;

		_userModel.timeLeft -= deltaTime;

		long serverTime = TimeUtil.GetUTCTimestamp(true);
		// A zero lastRefreshTime means none was recorded, so it is seeded with the server time
		// instead of advanced.
		if (_userModel.lastRefreshTime == 0)
		{
			_userModel.lastRefreshTime = serverTime;
		}
		else
		{
			_userModel.lastRefreshTime += deltaTime;
		}

		// Corrects drift when the clock has moved ahead more than a second. Example:
		// lastRefreshTime 100 after the increment and server time 105 give a deviation of 5, so
		// lastRefreshTime becomes 105 and timeLeft drops by 5. A negative deviation is not
		// corrected.
		long deviation = serverTime - _userModel.lastRefreshTime;
		if (deviation > 1)
		{
			_userModel.lastRefreshTime = _userModel.lastRefreshTime + deviation;
			_userModel.timeLeft = _userModel.timeLeft - deviation;
		}

		// Close zeroes timeLeft, so later calls take the early return at the top.
		if (_userModel.timeLeft <= 0)
		{
			Close(false);
			return false;
		}

		// Init sets IsResReady to true, so this only stops the tick while it is false.
		if (IsResReady == false)
		{
			return false;
		}

		if (IsResReady == false && _isDownloadingRes == false)
		{
			if (Singleton<AssetBundleManager>.Instance.HasMissingAssets(false, _AB_NAME))
			{
				EventManager.RegisterEvent<AssetInfo>("AssetBundleManager.DownloadMissingAssetComplete", OnAssetDownloadComplete);
				Singleton<AssetBundleManager>.Instance.SetMissingAssetsHighestPriority(false, _AB_NAME);
				Singleton<AssetBundleManager>.Instance.DownloadMissingAssets(false, _AB_NAME);
				_isDownloadingRes = true;
				return false;
			}
		}

		// Button updates and the daily egg refresh run only in the map scene.
		if (Singleton<GameManager>.Instance.IsActiveMapScene() == false)
		{
			return false;
		}

		UpdateBtnStatus();

		// Once the local day has changed since lastPutEggsTime, the timestamp is renewed and the
		// map eggs are hidden, refreshed and shown again.
		bool crossDay = TimeManager.IsCrossDayLocal(_userModel.lastPutEggsTime, false);
		if (crossDay)
		{
			_userModel.lastPutEggsTime = TimeUtil.GetUTCTimestamp(true);
			var lastPutEggsTimeStr = _userModel.lastPutEggsTime.FromUTCTimestamp().ToLocalTime().ToShortDateString() + " " + _userModel.lastPutEggsTime.FromUTCTimestamp().ToLocalTime().ToLongTimeString();
			var curTimeStr = TimeUtil.GetUTCTimestamp().FromUTCTimestamp().ToLocalTime().ToShortDateString() + " " + TimeUtil.GetUTCTimestamp().FromUTCTimestamp().ToLocalTime().ToLongTimeString();
			var timeLeftStr = _userModel.timeLeft.FromUTCTimestamp().ToLocalTime().ToLongTimeString();
			MapEggManager.instance.HideEggs();
			MapEggManager.instance.Refresh();
			MapEggManager.instance.ShowEggs();
		}

		return true;
	}

	/// <summary>
	/// Returns true when it starts a cutscene. The opening one plays while the event runs and keeps
	/// being offered until its finish sets isOpenCutsceneFinished. The closing flag is set before
	/// playing, so the closing cutscene is tried only once. The finish handler is registered for
	/// each play, and OnCutsceneFinished unregisters it.
	/// </summary>
	public bool CheckMapSceneAutoShow()
	{
		if (_userModel.isOpenCutsceneFinished == false && _isPlayingCutScene == false && _userModel.timeLeft > 0)
		{
			_isPlayingCutScene = true;

			EventManager.RegisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			CutsceneManager.Current.Play(_CUTSCENE_OPEN, CutsceneStartType.Event, false);

			// track 打开复活节页面
			Tracker.Instance.TrackOpenEaster();

			CheckUnlockCharacters();
			return true;
		}
		else if (_userModel.timeLeft <= 0 && _isPlayingCutScene == false && _userModel.isCloseCutsceneFinished == false)
		{
			_isPlayingCutScene = true;
			_userModel.isCloseCutsceneFinished = true;

			EventManager.RegisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			CutsceneManager.Current.Play(_CUTSCENE_CLOSE, CutsceneStartType.Event, false);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Adds a random-skin egg without checking the event status and without tracking it.
	/// </summary>
	public void AddOneAgg()
	{
		AddEgg(_EGG_SKINS[UnityEngine.Random.Range(0, _EGG_SKINS.Length)]);
	}
	/// <summary>
	/// Awards an egg only when the in-level status is Started, and marks the level reward UI to be
	/// shown.
	/// </summary>
	public void OnLevelWin()
	{
		if (GetActivityStatusInLevel() == ActivityStatus.Started)
		{
			AddEgg(_EGG_SKINS[UnityEngine.Random.Range(0, _EGG_SKINS.Length)]);
			_needShowLevelRewardUI = true;

			Tracker.Instance.TrackGetEasterEgg(TrackEasterDayGetEggType.Level);
		}
	}
	public void OnLevelComplete()
	{

	}
	/// <summary>
	/// One-shot: gives true once per winning level, then resets the flag.
	/// </summary>
	public bool ShowLevelReward()
	{
		if (_needShowLevelRewardUI)
		{
			_needShowLevelRewardUI = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The asset name is matched as policy name, a dash and the bundle name; on a match it
	/// unsubscribes and marks resources ready.
	/// </summary>
	private void OnAssetDownloadComplete(AssetInfo assetInfo)
	{
		if (assetInfo.name == Singleton<AssetBundleManager>.Instance.policyName + "-" + EasterDayActivityController._AB_NAME)
		{
			EventManager.UnregisterEvent<AssetInfo>("AssetBundleManager.DownloadMissingAssetComplete", OnAssetDownloadComplete);
			_isDownloadingRes = false;
			IsResReady = true;
		}
	}

	/// <summary>
	/// Both known cutscenes unregister the handler; any other name leaves it registered. After the
	/// opening one, the main panel opens only if the event has not closed meanwhile.
	/// </summary>
	private void OnCutsceneFinished(Cutscene cutscene, CutsceneStartType startType)
	{
		if (cutscene.name == _CUTSCENE_OPEN)
		{
			EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			_userModel.isOpenCutsceneFinished = true;
			_isPlayingCutScene = false;
			UpdateBtnStatus();
			if (GetActivityStatus() != ActivityStatus.Closed)
			{
				PopupPanelManager.Current.ShowEasterDayActivityMainUI(true);
			}
		}
		else if (cutscene.name == _CUTSCENE_CLOSE)
		{
			EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			_isPlayingCutScene = false;
			UpdateBtnStatus();
		}
	}

	/// <summary>
	/// Runs its body only once while isClosed is false. Since timeLeft is zeroed first,
	/// UpdateButtonStatus hides the entry. The close broadcast lets the entry clear its counter,
	/// and clearing _isInited lets a later Init register the handlers again.
	/// </summary>
	public void Close(bool byServer)
	{
		if (_userModel.isClosed == false)
		{
			// notice Activity Entry to Hide
			_userModel.timeLeft = 0;
			if (MapEggManager.instance != null)
			{
				MapEggManager.instance.HideEggs();
				MapEggManager.instance.Reset();
			}
			EventManager.UnregisterEvent<Vector3, string>(FoundAnEggInMapEvent, FoundAnEggInMap);
			EventManager.UnregisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
			UpdateBtnStatus();
			EventManager.ExecuteEvent("ActivityManagerActivityCloseEvent", ActivityType.EasterDay);
			_isInited = false;
			_userModel.isClosed = true;
		}
	}

	public void OnUserChanged()
	{

	}

	public void Kill()
	{
	}

	public void Pause()
	{

	}

	public void Resume()
	{

	}

	public bool IsPaused()
	{
		return false;
	}

	/// <summary>
	/// Empty hook called when the opening cutscene starts; subclasses can override it.
	/// </summary>
	public virtual void CheckUnlockCharacters()
	{
	}
}
