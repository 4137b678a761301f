/*
 * Runs the food-truck daily event. Each level won while the event is started adds one food, up to
 * 15, and grants rewards at 2, 5, 9 and 15, where 15 also completes the event. Shared flags link
 * the steps. AddFood marks customers for refresh. UpdateMapCar creates, shows or destroys the map
 * truck and sets a camera-move flag. CheckMapSceneAutoShow uses that flag to play the start, close
 * or camera cutscene. OnCutsceneFinished clears the playing flag and refreshes the entry icons.
 * The static DelayOption picks a closed event from local data and adds a mail once per local day
 * change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Spine.Unity;
using QuabeRex;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class FoodTruckActivityController : ActivityController {

	public override ActivityType GetActivityType ()
	{
		return ActivityType.DailyEvent_FoodTruck_A;
	}

	public override string GetActivityName()
	{
		return "冰淇淋卡车活动";
	}

	public override string GetABName ()
	{
		return "dailyeventfoodtruck.ab";
	}

	/// <summary>
	/// When foodCount reaches this, AddFood marks the event completed and adds no more food.
	/// </summary>
	public const int MAX_FOOD_COUNT = 15;
	
	public const string MAIN_UI_PREFAB = "Assets/Art/AbResources/DailyEventFoodTruck/MapUIFoodTruckBox.prefab";	// 活动主界面
	public const string ICON_IMG = "Assets/Art/AbResources/DailyEventFoodTruck/FoodTruckIcon.png";	// 活动入口图标
	public const string LV_BTN_IMG = "Assets/Art/AbResources/DailyEventFoodTruck/FoodTruckLevelIcon.png";	// 关卡UI按钮
	public const string MAP_CAR_PREFAB = "Assets/Art/AbResources/DailyEventFoodTruck/DailyEventFoodTruck.prefab";	// 大地图卡车

	private const string _CUTSCENE_START = "E_IceCreamTruck_Start";		// 开始剧情
	private const string _CUTSCENE_CLOSE = "E_IceCreamTruck_End";  	// 结束卡车剧情
	private const string _CUTSCENE_COMPLETE = "E_IceCreamTruck_Complete"; 		// 活动完成剧情
	private const string _CUTSCENE_CAM_MOVE = "E_IceCreamTruck_CameraMove"; 	// 相机移动剧情

	/// <summary>
	/// These hold the last delayed display entries added to the gold and energy views, so
	/// ClearDelayInfos can remove them on return to the map.
	/// </summary>
	public PropertyViewDelayInfo<int> currGoldDelayInfo;
	public PropertyViewDelayInfo<EnergyStruct> currEnergyDelayInfo;
	/// <summary>
	/// Collects every award given since the last map-scene entry, and OnEnterMapScene clears it.
	/// </summary>
	public List<SystemAwardItem> currAwards= new List<SystemAwardItem>();

	/// <summary>
	/// Created eagerly, so GetUserModel never returns null before data arrives.
	/// </summary>
	FoodTruckActivityUserModel _userModel = new FoodTruckActivityUserModel();
	/// <summary>
	/// Set by OnLevelWin and consumed once by ShowLevelReward.
	/// </summary>
	private bool _needShowLevelRewardUI;
	private bool _isInited;
	/// <summary>
	/// Blocks truck clicks, new cutscenes and truck destruction while one of this event's cutscenes
	/// plays.
	/// </summary>
	private bool _isPlayingCutScene;
	/// <summary>
	/// Set by AddFood and consumed by UpdateMapCar, so customers change only after new food.
	/// </summary>
	private bool _shouldRefreshCustomers;
	/// <summary>
	/// Set when a new customer group appears and consumed by CheckMapSceneAutoShow, which plays the
	/// camera cutscene.
	/// </summary>
	private bool _shouldMoveCamera;
	private IcecreamCar _mapCar;

	#region 活动开始、结束
	public override void Init()
	{
		// This guard keeps the status listener from being registered twice. Close clears it so a
		// later Init can register again.
		if (!_isInited) {
			EventManager.RegisterEvent<HopEnvStatus> (HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);

			_isInited = true;
		}
	}

	private void OnHopEnvStatusChanged(HopEnvStatus status)
	{
		UpdateMapCar ();
	}
		
	public override bool GetIsShowAwardsInLevel()
	{
		ActivityStatus status = GetActivityStatusInLevel ();
		return status == ActivityStatus.Started || status == ActivityStatus.Completed;
	}

	public override ActivityUserModel GetUserModel()
	{
		return _userModel;
	}

	public override void SetUserModelData(MTJSONObject data, long serverTime)
	{
		base.SetUserModelData(data, serverTime);
		// Icons and the truck are refreshed only for an event that has not been closed.
		if (!_userModel.isClosed)
		{
			UpdateBtnStatus();
			UpdateMapCar();
		}
	}
	#endregion

	#region 道具发放
	private void ClearDelayInfos(){
		// Without a current user there are no property views, so the stored delay infos stay as
		// they are.
		if (UserInfo.Current != null) {
			if (currGoldDelayInfo != null)
			{
				UserInfo.Current.goldPropertyView.RemoveDelayInfo(currGoldDelayInfo);
				currGoldDelayInfo = null;
			}
			if (currEnergyDelayInfo != null)
			{
				UserInfo.Current.energyPropertyView.RemoveDelayInfo(currEnergyDelayInfo);
				currEnergyDelayInfo = null;
			}
		}
	}

	private void AddFood()
	{
		if (_userModel.foodCount == MAX_FOOD_COUNT)
			return;
		_shouldRefreshCustomers = true;
		_userModel.AddFood ();
		// Milestone rewards are checked once, right after the increment, so each of 2, 5, 9 and 15
		// pays out only once. The third argument to TrackGetIceRewards is the tier, from 1 to 4.
		if (_userModel.foodCount == 2) {
			var list = new List<SystemAwardItem> ();
			var startMin = 1;
			var startMax = 3;
			// Random.Range with int arguments excludes its maximum, so the +1 makes the pick one
			// of start-prop types 1, 2 or 3.
			var type = (StartPropType)(UnityEngine.Random.Range (startMin, startMax + 1));
			list.Add (AddStartProp (type, 1));
			list.Add (AddUnlimitEnergy (3600));
			Tracker.Instance.TrackGetIceRewards (GetConfig ().Id, 1, list);
		} else if (_userModel.foodCount == 5) {
			var list = new List<SystemAwardItem> ();
			list.Add (AddProp (PropsType.Spoon, 1));
			list.Add (AddUnlimitEnergy (3600));
			Tracker.Instance.TrackGetIceRewards (GetConfig ().Id, 2, list);
		} else if (_userModel.foodCount == 9) {
			var list = new List<SystemAwardItem> ();
			var startMin = 1;
			var startMax = 3;
			for (int i = startMin; i <= startMax; ++i) {
				var type = (StartPropType)i;
				list.Add (AddStartProp (type, 1));
			}
			list.Add (AddProp (PropsType.Spoon, 1));
			list.Add (AddUnlimitEnergy (3600));
			Tracker.Instance.TrackGetIceRewards (GetConfig ().Id, 3, list);
		} else if (_userModel.foodCount == MAX_FOOD_COUNT) {
			var list = new List<SystemAwardItem> ();
			list.Add (AddGold (500));
			var startMin = 1;
			var startMax = 3;
			for (int i = startMin; i <= startMax; ++i) {
				var type = (StartPropType)i;
				list.Add (AddStartProp (type, 1));
			}
			list.Add (AddUnlimitEnergy (7200));
			Tracker.Instance.TrackGetIceRewards (GetConfig ().Id, 4, list);
		}

		// 完成
		if (_userModel.foodCount >= MAX_FOOD_COUNT) {
			_userModel.isCompleted = true;
		}
	}

	private SystemAwardItem AddStartProp(StartPropType type, int num)
	{
		var systemAward = new SystemAwardItem (SysteItemType.StartProp, type, num);
		currAwards.Add (systemAward);
		Singleton<GameManager>.Instance.User.GetAward (systemAward, TrackGotSource.FoodTruckActivity);
		return systemAward;
	}

	private SystemAwardItem AddProp(PropsType type, int num)
	{
		var systemAward = new SystemAwardItem (SysteItemType.Prop, PropsType.Spoon, num);
		currAwards.Add (systemAward);
		Singleton<GameManager>.Instance.User.GetAward (systemAward, TrackGotSource.FoodTruckActivity);
		return systemAward;
	}

	private SystemAwardItem AddUnlimitEnergy(int time)
	{
		var systemAward = new SystemAwardItem (SysteItemType.UnlimitEnergy, 0, time);
		currAwards.Add (systemAward);
		// With a float.MaxValue delay, the energy view holds the added time until the entry is
		// removed in ClearDelayInfos.
		var delayInfo = UserInfo.Current.energyPropertyView.AddDelayInfo (float.MaxValue, new EnergyStruct (0, systemAward.num), true);
		currEnergyDelayInfo = delayInfo;
		Singleton<GameManager>.Instance.User.GetAward (systemAward, TrackGotSource.FoodTruckActivity);
		return systemAward;
	}

	private SystemAwardItem AddGold(int num)
	{
		var systemAward = new SystemAwardItem (SysteItemType.Diamond, 0, num);
		currAwards.Add (systemAward);
		// The gold view holds back this amount in the same way until the delay info is removed.
		var delayInfo = UserInfo.Current.goldPropertyView.AddDelayInfo (float.MaxValue, systemAward.num, true);
		currGoldDelayInfo = delayInfo;
		Singleton<GameManager>.Instance.User.GetAward (systemAward, TrackGotSource.FoodTruckActivity);
		return systemAward;
	}
	#endregion

	#region 入口图标管理
	private void UpdateBtnStatus()
	{
		if (FoodTruckActivityEntry.Instance != null)
		{
			FoodTruckActivityEntry.Instance.UpdateView();
		}
		if (FoodTruckActivityLvBtnDeco.Instance != null)
		{
			FoodTruckActivityLvBtnDeco.Instance.UpdateView();
		}
	}
	#endregion

	#region 大地图卡车管理

	public override void OnEnterMapScene ()
	{
		base.OnEnterMapScene ();

		currAwards.Clear();
		ClearDelayInfos ();
		UpdateBtnStatus ();
		UpdateMapCar ();
	}

	protected override void OnABDownloadComplete ()
	{
		base.OnABDownloadComplete ();

		UpdateBtnStatus ();
		UpdateMapCar ();
	}

	private void UpdateMapCar(){
		// The truck is managed only in the map scene. Elsewhere the call does nothing and flags
		// stay set.
		if (!Singleton<GameManager>.Instance.IsActiveMapScene ())
			return;

		// The truck is kept while the event runs, and after close or completion until the close
		// cutscene is marked finished.
		if (GetActivityStatus () == ActivityStatus.Started || 
			(_userModel.isClosed && !_userModel.isCloseCutsceneFinished) || 
			(_userModel.isCompleted && !_userModel.isCloseCutsceneFinished)) {
			// The prefab is loaded only after the asset bundle is ready, and only once while
			// _mapCar is set.
			if (_mapCar == null && this.IsResReady) {
				var prefab = Singleton<AssetBundleManager>.Instance.LoadAsset<GameObject> (MAP_CAR_PREFAB);
				if (prefab != null) {
					var go = GameObject.Instantiate (prefab);
					go.name = "DailyEventFoodTruck";
					// DontDestroyOnLoad lets the truck survive scene loads, so it is destroyed
					// only in the else branch.
					GameObject.DontDestroyOnLoad (go);
					// The reference comes from IcecreamCar.instance rather than from go.
					_mapCar = IcecreamCar.instance;

					EventTriggerListener.Get (go).onClick += OnFoodTruckClicked;
				}
			}
			if (_mapCar != null && HopEnvController.Current != null) {
				// 同人物状态
				var hetStatus = HopEnvController.Current.Status;
				// The truck is hidden in Visit status and shown in every other status.
				if (hetStatus == HopEnvStatus.Visit) {
					_mapCar.gameObject.SetActive (false);
				} else {
					_mapCar.gameObject.SetActive (true);

					if (_shouldRefreshCustomers) {
						// Food counts map to customer groups: 1–2 → 1, 3–5 → 2, 6–8 → 3, 9–11 → 4
						// and 12–14 → 5. Counts of 0 and 15 leave the customers unchanged.
						if (_userModel.foodCount == 1 || _userModel.foodCount == 2) {
							_mapCar.RefreshCustomer (1);
						} else if (_userModel.foodCount == 3 || _userModel.foodCount == 4 || _userModel.foodCount == 5) {
							_mapCar.RefreshCustomer (2);
						} else if (_userModel.foodCount == 6 || _userModel.foodCount == 7 || _userModel.foodCount == 8) {
							_mapCar.RefreshCustomer (3);
						} else if (_userModel.foodCount == 9 || _userModel.foodCount == 10 || _userModel.foodCount == 11) {
							_mapCar.RefreshCustomer (4);
						} else if (_userModel.foodCount == 12 || _userModel.foodCount == 13 || _userModel.foodCount == 14) {
							_mapCar.RefreshCustomer (5);
						}
						_shouldRefreshCustomers = false;

						// 更新过人就要移动
						if(_userModel.foodCount == 1 || _userModel.foodCount == 3 || _userModel.foodCount == 6 || _userModel.foodCount == 9 || _userModel.foodCount == 12)
							_shouldMoveCamera = true;
					}
				}
			}
		} else {
			// Destruction waits until the close cutscene is marked finished and nothing is
			// playing. OnCutsceneFinished calls back here to finish it.
			if (_mapCar != null && _userModel.isCloseCutsceneFinished && !_isPlayingCutScene) {
				GameObject.DestroyImmediate (_mapCar.gameObject, true);
				_mapCar = null;
			}
		}


	}

	/// <summary>
	/// 活动刷新
	/// </summary>
	/// <returns><c>true</c> 刷新成功，活动未完结；<c>false</c> 刷新失败，活动已经结束。</returns>
	/// <param name="delta">Delta.</param>
	public override bool Refresh(float delta)
	{
		if(base.Refresh(delta))
		{
			// A completed event is closed locally with byServer false, and the refresh reports the
			// event as over.
			if (_userModel.isCompleted) {
				Close (false);
				return false;
			}
			return true;
		} 
		return false;
	}

	public override bool CheckMapSceneAutoShow ()
	{
		// Only one thing starts per call, in this order: the start cutscene, then the close
		// cutscene, then the camera move.
		if (this.CheckStartCutscenePlay ())
			return true;

		if (CheckCloseCutscenePlay ())
			return true;

		if (_shouldMoveCamera) {
			CutsceneManager.Current.Play (_CUTSCENE_CAM_MOVE, CutsceneStartType.OtherNoBlock, false);
			_shouldMoveCamera = false;
			return true;
		}

		return false;
	}

	private bool CheckStartCutscenePlay()
	{
		// This requires the truck to exist and time to remain. isOpenCutsceneTriggered marks that
		// the player has seen the event start, which Close and DelayOption both check.
		if (this.IsResReady && _mapCar != null && !_userModel.isOpenCutsceneFinished && !_isPlayingCutScene && _userModel.timeLeft > 0) {
			_isPlayingCutScene = true;
			_userModel.isOpenCutsceneTriggered = true;
			EventManager.RegisterEvent<CinemaDirector.Cutscene, CutsceneStartType> (CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			CutsceneManager.Current.Play (_CUTSCENE_START, CutsceneStartType.Event, false);

			Tracker.Instance.TrackOpenIceTruck (GetConfig ().Id);
			CheckUnlockCharacters ();
			return true;
		}
		return false;
	}

	private bool CheckCloseCutscenePlay()
	{
		if (this.IsResReady && _mapCar != null && _userModel.isClosed && !_isPlayingCutScene && !_userModel.isCloseCutsceneFinished) {
			_isPlayingCutScene = true;
			// The flag is set before the cutscene plays, so the close cutscene is started at most
			// once. The playing flag keeps the truck alive until the finish event.
			_userModel.isCloseCutsceneFinished = true;
			if (_mapCar != null) {
				_mapCar.RefreshCustomer (0);
			}
			EventManager.RegisterEvent<CinemaDirector.Cutscene, CutsceneStartType> (CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			// A completed event plays the completion cutscene, and an event closed early plays the
			// end cutscene.
			if (_userModel.isCompleted) {
				CutsceneManager.Current.Play (_CUTSCENE_COMPLETE, CutsceneStartType.Event, false);
			} else {
				CutsceneManager.Current.Play (_CUTSCENE_CLOSE, CutsceneStartType.Event, false);	
			}
			return true;
		}

		return false;
	}

	private void OnCutsceneFinished(CinemaDirector.Cutscene cutscene, CutsceneStartType startType)
	{
		// Other cutscenes, including the camera move, fall through and leave this listener
		// registered.
		if (cutscene.name == _CUTSCENE_START) {
			EventManager.UnregisterEvent<CinemaDirector.Cutscene, CutsceneStartType> (CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);

			_userModel.isOpenCutsceneFinished = true;
			_isPlayingCutScene = false;

			UpdateBtnStatus ();
			// After the start cutscene the main UI opens with true, unless the event is already
			// completed.
			if(GetActivityStatus() != ActivityStatus.Completed)
				PopupPanelManager.Current.ShowFoodTruckActivityMainUI(true);
		} else if (cutscene.name == _CUTSCENE_CLOSE || cutscene.name == _CUTSCENE_COMPLETE) {
			EventManager.UnregisterEvent<CinemaDirector.Cutscene, CutsceneStartType> (CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
			_isPlayingCutScene = false;

			UpdateBtnStatus ();
			UpdateMapCar ();
		}
	}
	#endregion

	#region 关卡管理
	public override void OnLevelWin()
	{
		// Food is counted only while the event is started, so wins after completion or close add
		// nothing.
		if(GetActivityStatus() == ActivityStatus.Started)
		{
			this.AddFood();
			_needShowLevelRewardUI = true;
		}
	}

	public override bool ShowLevelReward()
	{
		if(_needShowLevelRewardUI)
		{
			_needShowLevelRewardUI = false;
			return true;
		}
		return false;
	}
	#endregion

	#region 活动关闭
	public override void Close(bool byServer)
	{
		if (!_userModel.isClosed) {
			// 需要做特殊处理：如果玩家正好打开游戏，活动关闭
			if (IsResReady || !_userModel.isOpenCutsceneTriggered) {
				base.Close (byServer);
				// Clearing the flag lets a later Init register the status listener again.
				_isInited = false;

				EventManager.UnregisterEvent<HopEnvStatus> (HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);

				UpdateBtnStatus();
			}
		}
	}
	#endregion

	#region 换服
	/// <summary>
	/// 退出登录换服后清理活动，等待刷新
	/// </summary>
	public override void OnUserChanged()
	{
		// A closed event is left as it is, and an open one is reset so it waits for fresh server
		// data.
		if (!_userModel.isClosed) {
			_userModel.Reset ();
			this.UpdateStatus ();
			_isPlayingCutScene = false;
			_needShowLevelRewardUI = false;
			_shouldRefreshCustomers = false;
			UpdateBtnStatus ();
			UpdateMapCar ();
			if (_mapCar != null) {
				_mapCar.RefreshCustomer (0);
			}
		}
	}
	#endregion

	#region 冰淇淋车点击
	private void OnFoodTruckClicked(GameObject go)
	{
		// A click opens the main UI with false only when no cutscene plays and the truck allows
		// clicks.
		if (!_isPlayingCutScene && _mapCar.IsCanClick())
			PopupPanelManager.Current.ShowFoodTruckActivityMainUI (false);
	}
	#endregion

	#region CS接口：补发缓发跨天的邮件
	public static void DelayOption(MTJSONObject localConf, MTJSONObject localUserData)
	{
		MTJSONObject conf = null;
		MTJSONObject userData = null;
		if (localConf != null && localUserData != null) {
			// This picks the food-truck entry whose user data is closed and had its start cutscene
			// triggered, preferring the latest startAt. Ties go to the higher activityID: two
			// entries with equal startAt and IDs 7 and 9 give 9.
			foreach (var confData in localConf.list) {
				if (confData.GetString ("type", string.Empty) == ActivityType.DailyEvent_FoodTruck_A.ToString ()) {
					// User data is keyed by the activity ID written as a string.
					var tmpUserData = localUserData.Get (confData.GetInt ("activityID", 0).ToString());
					if (tmpUserData != null && tmpUserData.GetBool ("isClosed") && tmpUserData.GetBool ("isOpenCutsceneTriggered")) {
						if (conf == null) {
							conf = confData;
							userData = tmpUserData;
						} else if (confData.GetLong ("startAt") > conf.GetLong ("startAt")) {
							conf = confData;
							userData = tmpUserData;
						} else if (confData.GetLong ("startAt") == conf.GetLong ("startAt") && confData.GetInt ("activityID") > conf.GetInt ("activityID")) {
							conf = confData;
							userData = tmpUserData;
						}
					}
				}
			}
		}

		if (conf != null && userData != null) {
			if (!userData.GetBool ("hasSentMail", false)) {
				var lastTime = userData.GetLong ("lastRefreshTime", 0);

				// The mail is added only when lastRefreshTime lies on an earlier local day than
				// now.
				if (TimeManager.IsCrossDayLocal (lastTime, false)) {
					MailManager.current.AddLocalMail ("Localmail_FoodTruck");
					// The flag is written into the caller's JSON object, so the mail is not added
					// again while that data is kept.
					userData.Add ("hasSentMail", true);
				}
			}
		}
	}
	#endregion
}
