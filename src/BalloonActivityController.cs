/*
 * Runs a timed balloon event: bombs earned in levels count toward progress, a balloon sits on the
 * map, cutscenes open and close the event, and base and rank rewards are handed out through a
 * treasure box popup. A won or completed level writes bombCache. Entering the map scene folds that
 * cache in through CheckBombCache, which can move period 0 to 1 and fill the base award cache.
 * CheckMapSceneAutoShow then picks at most one award claim or cutscene per call. An award claim
 * pauses the controller until the gift view closes. Incoming config and user data are held back
 * until the current event has fully wound down, then applied by CheckNextBalloonActivity.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;
using System.Collections.Generic;
using CinemaDirector;
using System;
using Spine.Unity;
using Spine;

public class BalloonActivityController: ActivityController {

	public const string MAIN_UI_PREFAB = "Assets/Art/AbResources/Activity/DailyEventBalloon/MapUIBalloonBox.prefab";
	public const string FIRST_ICON_PREFAB = "Assets/Art/AbResources/Activity/DailyEventBalloon/BalloonEntryStatus1.prefab";
	public const string SECOND_ICON_PREFAB = "Assets/Art/AbResources/Activity/DailyEventBalloon/BalloonEntryStatus2.prefab";
	public const string LV_BTN_IMG = "Assets/Art/AbResources/Activity/DailyEventBalloon/BalloonLevelIcon.png";
	public const string MAP_BALLOON_PREFAB = "Assets/Art/AbResources/Activity/DailyEventBalloon/DailyEventBalloon_Map.prefab";
	public const string TREASTURE_BOX_PREFAB = "Assets/Art/AbResources/Activity/DailyEventBalloon/TreasureBox.prefab";
	public const string FB_HEAD_PIC_PATH_TEMPLETE = "Assets/Art/AbResources/Activity/DailyEventBalloon/FacebookHeadPortrait/{0}.png";

	/// <summary>
	/// Delay infos from the property views while diamond or energy awards are shown; they are
	/// passed to the gift view and removed by ClearDelayInfos on the next map scene entry.
	/// </summary>
	public PropertyViewDelayInfo<int> currGoldDelayInfo;
	public PropertyViewDelayInfo<EnergyStruct> currEnergyDelayInfo;

	const string _CUTSCENE_START = "E_HotAirBalloon_Intro";
	const string _CUTSCENE_CLOSE_PERIOD_2 = "E_HotAirBalloon_End";
	const string _CUTSCENE_CLOSE_PERIOD_0 = "E_HotAirBalloon_Disappear";

	/// <summary>
	/// Set by OnLevelWin during a started activity and consumed once by ShowLevelReward.
	/// </summary>
	bool _needShowLevelRewardUI = false;

	BalloonActivityUserModel _userModel = new BalloonActivityUserModel();

	bool _isInited = false;
	bool _isPlayingCutScene = false;
	/// <summary>
	/// Created lazily by UpdateMapBalloon and kept across scene loads; null means not yet created
	/// or already destroyed.
	/// </summary>
	FireBalloon _mapBalloon;
	/// <summary>
	/// A new instance is created on each SendAwards call.
	/// </summary>
	GameObject _treasureBox;

	/// <summary>
	/// Data held back by the gates in SetConfigData and SetUserModelData; CheckNextBalloonActivity
	/// applies it and then clears it.
	/// </summary>
	MTJSONObject _nextActivityConfig;
	MTJSONObject _nextActivityUserData;
	long _nextActivityServerTime;

	public BalloonActivityController () {
	}

	override public ActivityType GetActivityType () {
		return ActivityType.DailyEvent_Balloon;
	}

	override public string GetActivityName () {
		return "热气球活动";
	}

	override public string GetABName () {
		return "dailyeventballoon.ab";
	}

	/// <summary>
	/// The flag stops double registration on repeated calls; Close and Kill reset it so a later
	/// Init registers the listeners again.
	/// </summary>
	override public void Init () {
		if (!_isInited) {
			EventManager.RegisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
			EventManager.RegisterEvent(GameManager.EVENT_ON_PREPARE_QUIT_GAME, OnPrepareQuitGame);
			_isInited = true;
		}
	}

	void OnHopEnvStatusChanged(HopEnvStatus status) {
		UpdateMapBalloon();
	}

	/// <summary>
	/// Awards appear in levels only once the intro cutscene has finished and the bundle resources
	/// are ready.
	/// </summary>
	override public bool GetIsShowAwardsInLevel () {
		ActivityStatus status = GetActivityStatusInLevel();
		return status == ActivityStatus.Started && _userModel.isOpenCutsceneFinished && IsResReady;
	}

	override public ActivityUserModel GetUserModel () {
		return _userModel;
	}

	/// <summary>
	/// Config is stored instead of applied unless the status is Opened or the current event is
	/// fully wound down: stopped, closing cutscene done, none playing and no unclaimed rank awards.
	/// Example: while Started, data goes to _nextActivityConfig and the base class never sees it.
	/// </summary>
	override public void SetConfigData (MTJSONObject data) {
		if (GetActivityStatus() != ActivityStatus.Stop || !_userModel.isCloseCutsceneFinished || _isPlayingCutScene ||_userModel.periodTwoAwardsCache.Count > 0) {
			if (GetActivityStatus() != ActivityStatus.Opened) {
				_nextActivityConfig = data;
				return;
			}
		}

		base.SetConfigData(data);
	}

	/// <summary>
	/// Uses the same gate as SetConfigData and stores the server time with the data. Once applied,
	/// it refreshes ranks, updates the visuals while not closed, and asks for robot info if NPC
	/// heads and names are still missing.
	/// </summary>
	override public void SetUserModelData (MTJSONObject data, long serverTime) {
		if (GetActivityStatus() != ActivityStatus.Stop || !_userModel.isCloseCutsceneFinished || _isPlayingCutScene ||_userModel.periodTwoAwardsCache.Count > 0) {
			if (GetActivityStatus() != ActivityStatus.Opened) {
				_nextActivityUserData = data;
				_nextActivityServerTime = serverTime;
				return;
			}
		}

        base.SetUserModelData(data, serverTime);

		_userModel.RefreshRankList();

		if (_userModel.isClosed == false) {
			UpdateBtnStatus();
			UpdateMapBalloon();
		}

		if (!_userModel.hasGotNPCHeadIconsAndNames) {
            // Asks for a random 50–80% share of the NPCs, truncated; for example 10 NPCs and a
            // roll of 0.65 give 6.
            int num = (int)(_userModel.npcs.Count*UnityEngine.Random.Range(0.5f,0.8f));
            GameServerHelper.Instance.GetEventCRobotsInfo(num);
		}
		
	}

    /// <summary>
    /// Status updates are held until NPC heads and names arrive; OnGetEventCRobotsInfoResult calls
    /// this again after storing them.
    /// </summary>
    override protected void UpdateStatus () {
		if (_userModel.hasGotNPCHeadIconsAndNames) {
			base.UpdateStatus();
		}
	}

	override public void OnEnterMapScene () {
		base.OnEnterMapScene();

		ClearDelayInfos();

		// Read before CheckBombCache runs so that the button count and the victory animation use
		// the bombs from the last level.
		int bombAdd = _userModel.bombCache;

		CheckBombCache();

		// Base awards already claimed while still in period 1 means the event moves on to the
		// ranking period.
		if (_userModel.period == 1 && _userModel.hasGotBaseAwards) {
			_userModel.period = 2;
		}

		UpdateBtnStatus(bombAdd);
		UpdateMapBalloon();
		_userModel.RefreshRankList();

		if (bombAdd > 0 && _mapBalloon != null) {
			_mapBalloon.PlayVictoryAnim();
		}
	}

	/// <summary>
	/// Removes delay infos left from an earlier award popup, only when a user exists; the fields
	/// are nulled, so a second call does nothing.
	/// </summary>
	void ClearDelayInfos () {
		if (UserInfo.Current != null) {
			if (currGoldDelayInfo != null) {
				UserInfo.Current.goldPropertyView.RemoveDelayInfo(currGoldDelayInfo);
				currGoldDelayInfo = null;
			}
			if (currEnergyDelayInfo != null) {
				UserInfo.Current.energyPropertyView.RemoveDelayInfo(currEnergyDelayInfo);
				currEnergyDelayInfo = null;
			}
		}
	}

	/// <summary>
	/// Tracks the gain together with the projected total (count plus cache), then calls
	/// OnBombCountChanged. In period 0, once bombCount reaches baseAwawrdBombCount, the period
	/// becomes 1 and the base awards are cached; for example, with a threshold of 20 and a count of
	/// 20, the period becomes 1.
	/// </summary>
	void CheckBombCache () {
		if (_userModel.bombCache != 0) {
			Tracker.Instance.TrackGotBalloonBomb(_userModel.playerGroup, _userModel.bombCache.ToString(), (_userModel.bombCount + _userModel.bombCache).ToString());
			_userModel.OnBombCountChanged();
			if (_userModel.period == 0) {
				if (_userModel.bombCount >= BalloonActivityConfig.Current.baseAwawrdBombCount) {
					_userModel.period = 1;
					_userModel.periodOneAwardsCache = BalloonActivityConfig.Current.GetBaseAwards();
				}
			}
		}
	}

	/// <summary>
	/// Starts at most one claim per call, base awards before rank awards; the hasGot flags stop a
	/// second claim of the same cache. Returning true means a treasure box popup has started.
	/// </summary>
	bool CheckAwardsCache () {
		if (!_userModel.hasGotBaseAwards && _userModel.periodOneAwardsCache.Count > 0) {
			SendAwards(_userModel.periodOneAwardsCache);
			_userModel.hasGotBaseAwards = true;
			return true;
		}

		if (!_userModel.hasGotRankAwards && _userModel.periodTwoAwardsCache.Count > 0) {
			SendAwards(_userModel.periodTwoAwardsCache);
			_userModel.hasGotRankAwards = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Grants every award and adds a delay info so the shown diamond or energy count lags until the
	/// popup releases it; an energy or unlimited-energy award replaces any earlier energy delay
	/// info.
	/// </summary>
	void SendAwards (List<SystemAwardItem> awards) {
		foreach (SystemAwardItem sa in awards) {
			QuabeRex.Singleton<GameManager>.Instance.User.GetAward(sa, TrackGotSource.BalloonActivity);

			if (sa.type == SysteItemType.Diamond) {
				PropertyViewDelayInfo<int> info = UserInfo.Current.goldPropertyView.AddDelayInfo(float.MaxValue, sa.num, true);
				currGoldDelayInfo = info;
			} else if (sa.type == SysteItemType.Energy) {
				if (currEnergyDelayInfo != null) {
					UserInfo.Current.energyPropertyView.RemoveDelayInfo(currEnergyDelayInfo);
				}
				PropertyViewDelayInfo<EnergyStruct> info = UserInfo.Current.energyPropertyView.AddDelayInfo(float.MaxValue, new EnergyStruct(sa.num, 0), true);
				currEnergyDelayInfo = info;
			} else if (sa.type == SysteItemType.UnlimitEnergy) {
				if (currEnergyDelayInfo != null) {
					UserInfo.Current.energyPropertyView.RemoveDelayInfo(currEnergyDelayInfo);
				}
				PropertyViewDelayInfo<EnergyStruct> info = UserInfo.Current.energyPropertyView.AddDelayInfo(float.MaxValue, new EnergyStruct(0, sa.num), true);
				currEnergyDelayInfo = info;
			}
		}

		// Tracking codes are type "0" with the base group id in period 1; otherwise type "1" with
		// a subtype by rank: 1→"2", 2→"3", 3→"4", up to 15→"5", above→"6". For example, rank 7
		// gives "5".
		string type;
		string subType;
		if (_userModel.period == 1) {
			type = "0";
			subType = BalloonActivityConfig.Current.baseAwardsGroupId.ToString();
		} else {
			type = "1";
			subType = "0";
			int rank = _userModel.selfRankListItemData.rank;
			if (rank == 1) {
				subType = "2";
			} else if (rank == 2) {
				subType = "3";
			} else if (rank == 3) {
				subType = "4";
			} else if (rank <= 15) {
				subType = "5";
			} else {
				subType = "6";
			}
		}
		Tracker.Instance.TrackGotBalloonRewards(_userModel.playerGroup, type, subType);

		// In period 1 the box sits in the entry button content and plays "strike", and the gift
		// view opens when that finishes. In period 2 the skin follows the rank and the gift view
		// opens at once. Either way, OPEN_GIFT_VIEW_CLOSED leads to OnGotAwards, and Pause holds
		// the controller until then.
		GameObject prefab = QuabeRex.Singleton<AssetBundleManager>.Instance.LoadAsset<GameObject>(TREASTURE_BOX_PREFAB, null);
		_treasureBox = UnityEngine.Object.Instantiate<GameObject>(prefab);
		if (_userModel.period == 1) {
			_treasureBox.transform.SetParent(BalloonActivityEntry.Instance.content);
			_treasureBox.transform.localPosition = new Vector3(47, -47, 0);
			_treasureBox.transform.localScale = new Vector3(0.17f, 0.17f);
			_treasureBox.transform.localEulerAngles = Vector3.zero;
			SkeletonGraphic spine = _treasureBox.transform.Find("Spine").GetComponent<SkeletonGraphic>();
			spine.AnimationState.Complete += OnPeriodOneTreasureBoxShakeFinish;
			spine.AnimationState.SetAnimation(0, "strike", false);
		} else if (_userModel.period == 2) {
			// DestroyImmediate removes the CurveTemplate at once rather than at the end of the
			// frame.
			UnityEngine.Object.DestroyImmediate(_treasureBox.GetComponent<CurveTemplate>());
			SkeletonGraphic spine = _treasureBox.transform.Find("Spine").GetComponent<SkeletonGraphic>();
			spine.transform.localScale = Vector3.one;
			if (_userModel.selfRankListItemData.rank == 1) {
				spine.Skeleton.SetSkin("bao_1");
			} else if (_userModel.selfRankListItemData.rank == 2) {
				spine.Skeleton.SetSkin("bao_2");
			} else if (_userModel.selfRankListItemData.rank == 3) {
				spine.Skeleton.SetSkin("bao_3");
			} else {
				spine.Skeleton.SetSkin("bao_4");
			}
			// Zero mix times make the switches between strike, still1 and shou snap instead of
			// blending.
			spine.AnimationState.Data.DefaultMix = 0;
			spine.AnimationState.Data.SetMix("strike", "still1", 0);
			spine.AnimationState.Data.SetMix("still1", "shou", 0);
			PopupPanelManager.Current.ShowOpenGiftView(new OpenGiftView.Data(awards, _treasureBox.transform, currGoldDelayInfo, currEnergyDelayInfo));
		}
		EventManager.RegisterEvent<RewardBoxSourceType>("OPEN_GIFT_VIEW_CLOSED", OnGotAwards);

		Pause();
	}

	/// <summary>
	/// Unsubscribes itself first so it fires once per box, then opens the gift view with the cached
	/// base awards.
	/// </summary>
	void OnPeriodOneTreasureBoxShakeFinish (TrackEntry trackEntry) {
		SkeletonGraphic spine = _treasureBox.transform.Find("Spine").GetComponent<SkeletonGraphic>();
		spine.AnimationState.Complete -= OnPeriodOneTreasureBoxShakeFinish;
		spine.AnimationState.Data.DefaultMix = 0;
		spine.AnimationState.Data.SetMix("strike", "still1", 0);
		spine.AnimationState.Data.SetMix("still1", "shou", 0);
		PopupPanelManager.Current.ShowOpenGiftView(new OpenGiftView.Data(_userModel.periodOneAwardsCache, _treasureBox.transform, currGoldDelayInfo, currEnergyDelayInfo));
	}

	/// <summary>
	/// Period 1: clears the base cache, reopens the main UI and moves to period 2. Period 2: clears
	/// the rank cache and reopens the main UI only when the event is closed. Resume balances the
	/// Pause in SendAwards.
	/// </summary>
	void OnGotAwards (RewardBoxSourceType sourceType) {
		EventManager.UnregisterEvent<RewardBoxSourceType>("OPEN_GIFT_VIEW_CLOSED", OnGotAwards);
		if (_userModel.period == 1) {
			_userModel.periodOneAwardsCache.Clear();
			PopupPanelManager.Current.ShowBalloonActivityMainUI(true);
			Tracker.Instance.TrackBalloonPanel("1", "2");
			_userModel.period = 2;
			UpdateBtnStatus();
		} else if (_userModel.period == 2) {
			_userModel.periodTwoAwardsCache.Clear();
			if (_userModel.isClosed) {
				PopupPanelManager.Current.ShowBalloonActivityMainUI(true);
			}
		}

		Resume();
	}

	/// <summary>
	/// Queued next-event data is applied only after the final rank awards are claimed and the
	/// closing cutscene is done.
	/// </summary>
	public void OnMainUIClosed () {
		if (_userModel.period == 2 && _userModel.isClosed && _userModel.periodTwoAwardsCache.Count == 0 && _userModel.isCloseCutsceneFinished) {
			CheckNextBalloonActivity();
		}
	}

	/// <summary>
	/// Serializes the current config and user models before the switch, and resets the user model
	/// so old state is not carried into the new event's data.
	/// </summary>
	void CheckNextBalloonActivity () {
		if (_nextActivityConfig != null) {
			QuabeRex.Singleton<ActivityManager>.Instance.GetActivityConfigDataModel().Serialize();
			SetConfigData(_nextActivityConfig);
			_nextActivityConfig = null;

			QuabeRex.Singleton<ActivityManager>.Instance.GetActivityUserModel().SerializeToJson(UserDataSerializeType.Local);
			GetUserModel().Reset();
			SetUserModelData(_nextActivityUserData, _nextActivityServerTime);
			_nextActivityUserData = null;
			_nextActivityServerTime = 0;
		}
	}

	/// <summary>
	/// bombAdd defaults to 0 for a plain refresh; each UI singleton is updated only if it exists.
	/// </summary>
	void UpdateBtnStatus (int bombAdd = 0) {
		if (BalloonActivityEntry.Instance != null) {
			BalloonActivityEntry.Instance.UpdateView();
			BalloonActivityEntry.Instance.ShowBombCount(bombAdd);
		}

		if (BalloonActivityLvBtnDeco.Instance != null) {
			BalloonActivityLvBtnDeco.Instance.UpdateView();
		}
	}

	override protected void OnABDownloadComplete () {
		base.OnABDownloadComplete();
		UpdateBtnStatus();
		UpdateMapBalloon();
	}

	/// <summary>
	/// Acts only on the active map scene. The balloon must exist while Started, or while closed or
	/// completed with the closing cutscene still pending. It is hidden during Visit and otherwise
	/// shown only once the intro has been triggered. In any other state it is destroyed, but only
	/// after the closing cutscene is done and nothing is playing.
	/// </summary>
	void UpdateMapBalloon () {
		if (!QuabeRex.Singleton<GameManager>.Instance.IsActiveMapScene()) {
			return;
		}

		ActivityStatus status = GetActivityStatus();
		if (status == ActivityStatus.Started || (_userModel.isClosed && !_userModel.isCloseCutsceneFinished) || (_userModel.isCompleted && !_userModel.isCloseCutsceneFinished)) {
			if (_mapBalloon == null && this.IsResReady) {
				GameObject prefab = QuabeRex.Singleton<AssetBundleManager>.Instance.LoadAsset<GameObject>(MAP_BALLOON_PREFAB, null);
				if (prefab != null) {
					GameObject balloonGO = UnityEngine.Object.Instantiate<GameObject>(prefab);
					balloonGO.name = "DailyEventBalloon_Map";
					UnityEngine.Object.DontDestroyOnLoad(balloonGO);
					_mapBalloon = balloonGO.GetComponent<FireBalloon>();
					EventTriggerListener.Get(balloonGO).onClick += OnMapBalloonClicked;
				}
			}
			if (_mapBalloon != null && HopEnvController.Current != null) {
				HopEnvStatus hopStatus = HopEnvController.Current.Status;
				if (hopStatus == HopEnvStatus.Visit) {
					_mapBalloon.gameObject.SetActive(false);
				} else {
					_mapBalloon.gameObject.SetActive(_userModel.isOpenCutsceneTriggered);	
				}
			}
		} else {
			if (_mapBalloon != null && _userModel.isCloseCutsceneFinished && !_isPlayingCutScene) {
				UnityEngine.Object.DestroyImmediate(_mapBalloon.gameObject, true);
				_mapBalloon = null;
			}
		}
	}

	/// <summary>
	/// Clicks are ignored during cutscenes or when the balloon itself refuses them.
	/// </summary>
	void OnMapBalloonClicked (GameObject go) {
		if (_isPlayingCutScene || !_mapBalloon.IsCanClick()) {
			return;
		}

		PopupPanelManager.Current.ShowBalloonActivityMainUI(false);
	}

	/// <summary>
	/// The checks run in a fixed order, and the first one that acts returns true, so only one popup
	/// or cutscene starts per call. The final rank award claim also unregisters the hop-env and
	/// quit listeners.
	/// </summary>
	override public bool CheckMapSceneAutoShow () {
		if (IsPaused()) {
			return false;
		}

		if (_userModel.period == 2 && _userModel.bombCache != 0) { //先从Express退出，删除本地文件后，可能出现期数为2，炸弹缓存不为0的奇怪情况，增加此判断进行修正
			return false;
		}

		// For example, rank 4 with lastShownRank 6 opens the main UI.
		if (_userModel.timeLeft > 0 && _userModel.period == 2 && _userModel.selfRankListItemData.rank < _userModel.lastShownRank) { // 下一期主界面自动跳转
			PopupPanelManager.Current.ShowBalloonActivityMainUI(true);
			Tracker.Instance.TrackBalloonPanel("1", "3");
			return true;
		}

		if (_userModel.period == 1 && CheckAwardsCache()) { // 从期2滚动到期1后领取奖励
			return true;
		}

		if (CheckStartCutscenePlay()) {
			return true;
		}

		if (CheckCloseCutscenePlay()) {
			return true;
		}

		if (_userModel.period == 2 && _userModel.isCloseCutsceneFinished && !_isPlayingCutScene && CheckAwardsCache()) {
			EventManager.UnregisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
			EventManager.UnregisterEvent(GameManager.EVENT_ON_PREPARE_QUIT_GAME, OnPrepareQuitGame);
			return true;
		}

		return false;
	}

	/// <summary>
	/// The intro plays once: it needs resources, the map balloon and time left, and must not have
	/// finished already. The triggered flag is set before playback so UpdateMapBalloon keeps the
	/// balloon visible.
	/// </summary>
	bool CheckStartCutscenePlay () {
		if (IsResReady && _mapBalloon != null && !_userModel.isOpenCutsceneFinished && !_isPlayingCutScene && _userModel.timeLeft > 0) { // 播放开幕cutscene
			_isPlayingCutScene = true;
			_userModel.isOpenCutsceneTriggered = true;
			_mapBalloon.gameObject.SetActive(true);
			EventManager.RegisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			CutsceneManager.Current.Play(_CUTSCENE_START, CutsceneStartType.Event);
			Tracker.Instance.TrackOpenBalloon(_userModel.playerGroup, BalloonActivityConfig.Current.baseAwardsGroupId.ToString());
			CheckUnlockCharacters();
			return true;
		}

		return false;
	}

	/// <summary>
	/// The finished flag is set when playback starts, so later calls won't start it again. Period 0
	/// means the base goal was never reached and plays the disappear cutscene. Otherwise it
	/// refreshes ranks, caches the rank awards, picks a balloon skin by rank and plays the end
	/// cutscene.
	/// </summary>
	bool CheckCloseCutscenePlay () {
		if (IsResReady && _mapBalloon != null && _userModel.isClosed && !_isPlayingCutScene && !_userModel.isCloseCutsceneFinished) { //播放关闭的cutscene
			_isPlayingCutScene = true;
			_userModel.isCloseCutsceneFinished = true;
			EventManager.RegisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			if (_userModel.period == 0) {
				CutsceneManager.Current.Play(_CUTSCENE_CLOSE_PERIOD_0, CutsceneStartType.Event);
			} else {
				_userModel.RefreshRankList();
				_userModel.periodTwoAwardsCache = BalloonActivityConfig.Current.GetRankAwards(_userModel.selfRankListItemData.rank);
				if (_mapBalloon != null) {
					if (_userModel.selfRankListItemData.rank == 1) {
						_mapBalloon.SetSpineSkin("b");
					} else if (_userModel.selfRankListItemData.rank == 2) {
						_mapBalloon.SetSpineSkin("c");
					} else if (_userModel.selfRankListItemData.rank == 3) {
						_mapBalloon.SetSpineSkin("d");
					} else {
						_mapBalloon.SetSpineSkin("a");
					}
				}
				CutsceneManager.Current.Play(_CUTSCENE_CLOSE_PERIOD_2, CutsceneStartType.Event);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// Each branch unsubscribes for its own cutscene, and other cutscenes' finish events are
	/// ignored. Only the disappear path checks for the next event directly; after the end cutscene,
	/// that waits for the rank awards and OnMainUIClosed.
	/// </summary>
	void OnCutsceneFinished (Cutscene cutscene, CutsceneStartType startType) {
		if (cutscene.name == _CUTSCENE_START) {
			EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			_userModel.isOpenCutsceneFinished = true;
			_isPlayingCutScene = false;
			UpdateBtnStatus();
			if (GetActivityStatus() != ActivityStatus.Stop) {
				PopupPanelManager.Current.ShowBalloonActivityMainUI(true);
				Tracker.Instance.TrackBalloonPanel("0", "0");
			}
		} else if (cutscene.name == _CUTSCENE_CLOSE_PERIOD_2) {
			EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			_isPlayingCutScene = false;
			UpdateBtnStatus();
			UpdateMapBalloon();
		} else if (cutscene.name == _CUTSCENE_CLOSE_PERIOD_0) {
			EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			_isPlayingCutScene = false;
			UpdateBtnStatus();
			UpdateMapBalloon();
			CheckNextBalloonActivity();
		}
	}

	/// <summary>
	/// On quit, pending bombs and awards are settled and period 1 is advanced; a close whose
	/// cutscene never played has isClosed reset to false.
	/// </summary>
	void OnPrepareQuitGame () {
		CheckBombCache();
		CheckAwardsCache();
		if (_userModel.period == 1) {
			_userModel.period = 2;
		}
		if (_userModel.isClosed && !_userModel.isCloseCutsceneFinished) {
			_userModel.isClosed = false;
		}
	}

	/// <summary>
	/// A win stores the bomb count and flags the level reward UI; OnLevelComplete only stores the
	/// count.
	/// </summary>
	override public void OnLevelWin () {
		if (GetActivityStatus() == ActivityStatus.Started) {
			_userModel.bombCache = LevelController.Current.levelLog.bombGenerateCountForEventC;
			_needShowLevelRewardUI = true;
		}
	}

	override public void OnLevelComplete () {
		if (GetActivityStatus() == ActivityStatus.Started) {
			_userModel.bombCache = LevelController.Current.levelLog.bombGenerateCountForEventC;
		}
	}

	override public bool ShowLevelReward () {
		if (_needShowLevelRewardUI) {
			_needShowLevelRewardUI = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// A server close only zeroes timeLeft and returns. A client close is refused while resources
	/// are missing after the intro was triggered, while paused, in period 1, with bombs pending, or
	/// with base awards unclaimed. A successful close resets _isInited so Init registers again.
	/// </summary>
	override public void Close (bool byServer = false) {
		if (_userModel.isClosed) {
			return;
		}

		if (byServer) {
			_userModel.timeLeft = 0;
			return;
		} else {
			if (!IsResReady && _userModel.isOpenCutsceneTriggered) {
				return;
			}
			if (IsPaused()) {
				return;
			}
			if (_userModel.period == 1) {
				return;
			}
			if (_userModel.bombCache != 0) {
				return;
			}
			if (_userModel.periodOneAwardsCache.Count != 0) {
				return;
			}
		}

		base.Close(byServer);
		_isInited = false;
		UpdateBtnStatus();
	}

	/// <summary>
	/// Does nothing once closed; otherwise unregisters both listeners and refreshes the visuals.
	/// </summary>
	override public void Kill () {
		if (_userModel.isClosed) {
			return;
		}
		
		base.Kill();
		_isInited = false;
		EventManager.UnregisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
		EventManager.UnregisterEvent(GameManager.EVENT_ON_PREPARE_QUIT_GAME, OnPrepareQuitGame);
		UpdateBtnStatus();
		UpdateMapBalloon();
	}

	override public void OnUserChanged () {
		if (GetActivityStatus() == ActivityStatus.Started) {
			this.Kill();
		}
	}

    /// <summary>
    /// Stores the robot names and icons, then reruns UpdateStatus, which the stored data now
    /// unblocks.
    /// </summary>
    public void OnGetEventCRobotsInfoResult (List<QuabeRex.Utils.MTJSONObject> data) {
		_userModel.SetNPCHeadIconsAndNames(data);
		UpdateStatus();
		if (_userModel.isClosed == false) {
			UpdateBtnStatus();
			UpdateMapBalloon();
		}
	}

	/// <summary>
	/// From the balloon-type local configs whose user data is closed with the intro triggered, it
	/// picks the latest startAt, with ties going to the higher activityID. That event gets one
	/// local mail, once the last refresh lies on an earlier local day, and hasSentMail records it.
	/// </summary>
	public static void DelayOption (MTJSONObject localConf, MTJSONObject localUserData) {
		MTJSONObject localBalloonConf = null;
		MTJSONObject localBalloonUserData = null;
		if (localConf != null && localUserData != null) {
			foreach (MTJSONObject conf in localConf.list) {
				if (conf.GetString("type", string.Empty) == ActivityType.DailyEvent_Balloon.ToString()) {
					MTJSONObject userData = localUserData.Get(conf.GetInt("activityID").ToString());
					if (userData != null && userData.GetBool("isClosed", false) && userData.GetBool("isOpenCutsceneTriggered", false)) {
						if (localBalloonConf == null) {
							localBalloonConf = conf;
							localBalloonUserData = userData;
						} else if (conf.GetLong("startAt") > localBalloonConf.GetLong("startAt")) {
							localBalloonConf = conf;
							localBalloonUserData = userData;
						} else if (conf.GetLong("startAt") == localBalloonConf.GetLong("startAt") && conf.GetInt("activityID") > localBalloonConf.GetInt("activityID")) {
							localBalloonConf = conf;
							localBalloonUserData = userData;
						}
					}
				}
			}
		}

		if (localBalloonConf != null && localBalloonUserData != null) {
			if (!localBalloonUserData.GetBool("hasSentMail", false)) {
				long lastRefreshTime = localBalloonUserData.GetLong("lastRefreshTime", 0);
				if (TimeManager.IsCrossDayLocal(lastRefreshTime)) {
					MailManager.current.AddLocalMail("Localmail_Balloon");
					localBalloonUserData.Add("hasSentMail", true);
				}
			}
		}
	}
}
