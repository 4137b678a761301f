/*
 * Controller for the save-money activity. It adds to the user model's money on level-win coin
 * events, sorts the saved amount into display and pig-clip states, and marks the activity
 * completed when the IAP_KEY purchase succeeds; Refresh then closes it. Init subscribes to the
 * coin and purchase events once, and Close unsubscribes them and clears the init flag, so the pair
 * can repeat. The panel and the entry button read state through GetMoney, GetSaveMoneyState and
 * GetSaveMoneyPigState. BreakSavePot shows a confirmation before the purchase when the saved
 * amount is below MONEY_MININUM.
 */
#region ACTIVITY

using System;
using System.Collections.Generic;
using QuabeRex.Utils;
using QuabeRex;
using QuabeRex.Purchase;
using UnityEngine;

public class SaveMoneyActivityController : ActivityController
{
    public const string ICON_PATH_1 = "Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyIconStatus1.png";
    public const string ICON_PATH_2 = "Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyIconStatus2.png";
    public const string ICON_PATH_3 = "Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyIconStatus3.png";
    public const string ACTIVITY_BOX_PATH = "Assets/Art/AbResources/Activity/DailyEventSaveMoney/MapUISaveMoney.prefab";
    public const string ACTIVITY_PIG_SPINE_PATH = "Assets/Art/AbResources/Activity/DailyEventSaveMoney/SaveMoneyPigSpine.prefab";
    public const string LANGUAGE_KEY_BUY_CONFIRM = "DailyEvent_SaveMoney_Ensure";
    public static string IAP_KEY = "com.matchington.mansion.savingpot499";
    public static string IAP_KEY_TARGET = "com.matchington.mansion.coinpackage499";
    /// <summary>
    /// Level coins are multiplied by this before being saved, e.g. 25 coins add 250.
    /// </summary>
    public static int REWARD_TIMES = 10;
    /// <summary>
    /// MONEY_FULL caps every amount GetMoney reports; below MONEY_MININUM, BreakSavePot asks for
    /// confirmation, and it is also the award's floor.
    /// </summary>
    public static int MONEY_FULL = 6000;
    public static int MONEY_MININUM = 3000;
    /// <summary>
    /// Reset to false on each map-scene entry.
    /// </summary>
    public static bool HasWatchedAD = false;
    private bool _isInited;
    private SaveMoneyActivityUserModel _activityUserModel = new SaveMoneyActivityUserModel();
    /// <summary>
    /// Set by OnLevelWin while the activity is Started and consumed by the next ShowLevelReward.
    /// </summary>
    private bool _needShowLevelRewardUI;

    #region OVERRIDE

    //奖励
    private static List<SystemAwardItem> _awardItems = new List<SystemAwardItem>();
	public static List<SystemAwardItem> AwardItems
	{
		get 
		{
		    // With a live controller the award is its saved money; without one it is the last
		    // activity's money from history. It is then clamped to [MONEY_MININUM, MONEY_FULL],
		    // e.g. 1200 shows 3000 and 8000 shows 6000.
		    var controller = Singleton<ActivityManager>.Instance.GetController<SaveMoneyActivityController>(ActivityType.DailyEvent_SaveMoney, false);
		    int awardCash = MONEY_MININUM;
		    if (controller == null)
		    {
		        awardCash = GetHistoryLastMoney();
		    }
		    else
		    {
                awardCash = ((SaveMoneyActivityUserModel)controller.GetUserModel()).money;
		    }
            awardCash = Mathf.Clamp(awardCash, MONEY_MININUM, MONEY_FULL);
			// One shared Diamond item is created on first access and later only its num is
			// rewritten, so holders of the list see the new amount.
			if (_awardItems.Count == 0) {
				_awardItems.Add(new SystemAwardItem(SysteItemType.Diamond, 0,awardCash));
			}
            else 
            {
				_awardItems[0].num = awardCash;
			}
			return _awardItems;
		}
	}

    public override void Init()
    {
        // Prevents double registration if Init runs again before Close.
        if (!_isInited)
        {
            _isInited = true;
            EventManager.RegisterEvent<int>("LEVEL_WIN_GOT_COIN", OnLevelWinGotCoin);
            EventManager.RegisterEvent<int>("LEVEL_WIN_GOT_COIN_AD", OnLevelWinGotCoinAD);
            EventManager.RegisterEvent<string, MTPurchaseResult>(MTPurchaseManager.PurchaseFinished, OnPurchaseFinished);
        }
    }

    public override string GetABName()
    {
        return "dailyeventsavemoney.ab";
    }

    public override ActivityType GetActivityType()
    {
        return ActivityType.DailyEvent_SaveMoney;
    }

    public override ActivityUserModel GetUserModel()
    {
        return _activityUserModel;
    }

    public override string GetActivityName()
    {
        return "储蓄罐（活动 B）";
    }

    //得到关卡胜利奖励
    public override bool GetIsShowAwardsInLevel()
    {
        bool result = false;
        var status = GetActivityStatus();
        // Only Started counts; this gates both money gains and the level reward flag.
        if (status == ActivityStatus.Started) result = true;
        return result;
    }

    public override void SetUserModelData(MTJSONObject data, long serverTime)
    {
        base.SetUserModelData(data, serverTime);
        // A closed activity does not refresh the entry button.
        if (!_activityUserModel.isClosed)
        {
            UpdateBtnStatus();
        }
    }

    //更新活动按钮状态
    private void UpdateBtnStatus()
    {
        if (SaveMoneyActivityEntry.Instance != null)
        {
            SaveMoneyActivityEntry.Instance.UpdateView();
        }
    }

    public override void OnEnterMapScene()
    {
        base.OnEnterMapScene();
        HasWatchedAD = false;
        UpdateBtnStatus();
    }

    protected override void OnABDownloadComplete()
    {
        base.OnABDownloadComplete();
        UpdateBtnStatus();
    }

    public override bool Refresh(float delta)
    {
        if (base.Refresh(delta))
        {
            // Completion comes from a successful purchase; the activity is closed locally and
            // reported as no longer running.
            if (_activityUserModel.isCompleted)
            {
                Close(false);
                return false;
            }
            return true;
        }
        return false;
    }

    public override void OnLevelWin()
    {
        if (GetIsShowAwardsInLevel())
        {
            _needShowLevelRewardUI = true;
        }
    }

    /// <summary>
    /// Returns true once per flagged win, clearing the flag.
    /// </summary>
    public override bool ShowLevelReward()
    {
        if (_needShowLevelRewardUI)
        {
            _needShowLevelRewardUI = false;
            return true;
        }
        return false;
    }

    public override void Close(bool byServer)
    {
        if (!_activityUserModel.isClosed)
        {
            //Cache通过后再移除博标识，防止断网情况下DL
            if (IsResReady || !_activityUserModel.isOpenCutsceneTriggered)
            {
                base.Close(byServer);
                // Clearing the flag lets a later Init register the handlers again.
                _isInited = false;
                EventManager.UnregisterEvent<int>("LEVEL_WIN_GOT_COIN", OnLevelWinGotCoin);
                EventManager.UnregisterEvent<int>("LEVEL_WIN_GOT_COIN_AD", OnLevelWinGotCoinAD);
                EventManager.UnregisterEvent<string, MTPurchaseResult>(MTPurchaseManager.PurchaseFinished, OnPurchaseFinished);
                UpdateBtnStatus();
            }
        }
    }

    public void OnLevelWinGotCoin(int coin)
    {
        if (GetIsShowAwardsInLevel())
        {
            // The plain coin event passes true and the AD event passes false; what that changes is
            // decided inside AddMoney.
            _activityUserModel.AddMoney(coin * REWARD_TIMES, true);
        }
    }

    public void OnLevelWinGotCoinAD(int coin)
    {
        if (GetIsShowAwardsInLevel())
        {
            _activityUserModel.AddMoney(coin * REWARD_TIMES, false);
        }
    }

    public override void OnUserChanged()
    {
        if (!_activityUserModel.isClosed)
        {
            // Resets the model for the new user and drops any pending level reward UI.
            _activityUserModel.Reset();
            UpdateBtnStatus();
            _needShowLevelRewardUI = false;
        }
    }

    #endregion

    #region public

    public SaveMoneyState GetSaveMoneyState()
    {
        // Defaults to NotReachMininum, which also covers a null model and negative money: 2999
        // gives NotReachMininum, 3000 gives ReceiveMininumButNotFull, and 6000 or more gives Full.
        var result = SaveMoneyState.NotReachMininum;
        var model = (SaveMoneyActivityUserModel)GetUserModel();
        if (model != null)
        {
            int money = model.money;
            if (money >= MONEY_FULL)
            {
                result = SaveMoneyState.Full;
            }
            else if (money >= MONEY_MININUM && money < MONEY_FULL)
            {
                result = SaveMoneyState.ReceiveMininumButNotFull;
            }
        }
        return result;
    }

    /// <summary>
    /// 获取小猪动画状态
    /// </summary>
    /// <returns></returns>
    public SaveMoneyPigState GetSaveMoneyPigState()
    {
        var result = SaveMoneyPigState.state1;
        var model = (SaveMoneyActivityUserModel)GetUserModel();
        if (model != null)
        {
            int money = model.money;
            if (money >= MONEY_FULL)
            {
                result = SaveMoneyPigState.state5;
            }
            else if (money >= MONEY_MININUM && money < MONEY_FULL)
            {
                // Between the thresholds the midpoint splits state3 from state4; with 3000 and
                // 6000 it is 4500, so 4499 gives state3 and 4500 gives state4.
                if (money >= MONEY_MININUM + (MONEY_FULL - MONEY_MININUM)/2)
                {
                    result = SaveMoneyPigState.state4;
                }
                else
                {
                    result = SaveMoneyPigState.state3;
                }
            }
            else if (money < MONEY_MININUM && money >= 0)
            {
                // Below MONEY_MININUM, half of it (1500) splits state1 from state2; negative money
                // stays state1.
                if (money >= MONEY_MININUM / 2)
                {
                    result = SaveMoneyPigState.state2;
                }
                else
                {
                    result = SaveMoneyPigState.state1;
                }
            }
        }
        return result;
    }

    public int GetMoney()
    {
        var model = (SaveMoneyActivityUserModel)GetUserModel();
        // Clamped to [0, MONEY_FULL], so the panel never shows more than 6000 or less than 0.
        return Mathf.Clamp(model.money, 0, MONEY_FULL);
    }

    public int GetLastMoney()
    {
        var model = (SaveMoneyActivityUserModel)GetUserModel();
        return Mathf.Clamp(model.lastMoney, 0, MONEY_FULL);
    }

    public int GetLevelRewardMoney()
    {
        // The current level's coin reward at the activity's multiplier.
        return LevelTopBar.Current.CoinReward*REWARD_TIMES;
    }

    //储蓄小猪动画
    public GameObject GetPigSpinePrefab()
    {
        return AssetBundleManager.Instance.LoadAsset<GameObject>(ACTIVITY_PIG_SPINE_PATH, null);
    }

    public override bool CheckMapSceneAutoShow()
    {
        var model = (SaveMoneyActivityUserModel)GetUserModel();
        // Pops up at most once per user model, and only with time left and resources ready;
        // hasAutoPopup is set before the panel is shown.
        if (model != null && !model.hasAutoPopup && model.timeLeft > 0 && IsResReady)
        {
            Tracker.Instance.TrackOpenPiggyBank();
            model.hasAutoPopup = true;
            PopupPanelManager.Current.ShowSaveMoneyActivityBox(true);
            Tracker.Instance.TrackPiggyBankPanel(0,0);
            return true;
        }
        return false;
    }

    public void BreakSavePot(int source,Action ensureAction = null, Action cancelAction = null, Action closeAction = null, Action escapeAction = null)
    {
        bool isShowPanel = false;
        // Below MONEY_MININUM, a confirm box shows and the callbacks run from its buttons; at or
        // above it, ensureAction runs at once. The last tracker call records which path ran: 0 for
        // the dialog, 1 for direct.
        if (GetMoney() < MONEY_MININUM)
        {
            isShowPanel = true;
            ConfirmBoxInfo info = new ConfirmBoxInfo();
            info.content = LangConfig.Current.GetLangByKey(LANGUAGE_KEY_BUY_CONFIRM);
            info.onEnsure = () =>
            {
                Tracker.Instance.TrackPiggyClick(1,0, source);
                if (ensureAction != null)
                {
                    ensureAction();
                }
            };
            info.onCancel = () =>
            {
                if (cancelAction != null)
                {
                    cancelAction();
                }
            };
            info.onClose = () =>
            {
                if (closeAction != null)
                {
                    closeAction();
                }
            };
            // Uses escapeAction when given; otherwise escape acts like closing the box.
            info.escapeEvent = () =>
            {
                if (escapeAction != null)
                {
                    escapeAction();
                }
                else if (info.onClose!=null)
                {
                    info.onClose();
                }
            };
            info.num = MONEY_MININUM;
            info.icon = AssetUtility.CreateSystemItem(SysteItemType.Diamond, 1);
            PopupPanelManager.Current.ShowConfirmBox(info);
        }
        else if (ensureAction != null)
        {
            ensureAction();
        }
        Tracker.Instance.TrackPiggyClick(0, isShowPanel?0:1,source);
    }

    /// <summary>
    /// 获取与当前储蓄罐同款礼包上一个相同类型活动的结束金额
    /// </summary>
    /// <returns></returns>
    private static int _historyLastMoney = -1;
    private static int GetHistoryLastMoney()
    {
        if (_historyLastMoney < 0)
        {
            _historyLastMoney = 0;
            var configModel = Singleton<ActivityManager>.Instance.GetActivityConfigDataModel();
            var userModel = Singleton<ActivityManager>.Instance.GetActivityUserModel();
            var configJson = configModel.Data;
            var userJson = userModel.Data;
            if (configJson != null && userJson != null)
            {
                int maxId = 0;
                for (int i = 0; i < configJson.list.Count; i++)
                {
                    var json = configJson[i];
                    // Keeps the money of the highest activityID of this type that has a user
                    // record, e.g. ids 4, 9, 7 with records for 4 and 7 yield 7's money.
                    if (json.GetString("type", string.Empty) == ActivityType.DailyEvent_SaveMoney.ToString() &&
                        json.GetInt("activityID", 0) > maxId)
                    {
                        int id = json.GetInt("activityID", -1);
                        var json2 = userJson.Get(id.ToString());
                        if (json2 != null)
                        {
                            _historyLastMoney = json2.GetInt("money", 0);
                            maxId = id;
                        }
                    }
                }
            }
        }
        return _historyLastMoney;
    }

    public void OnPurchaseFinished(string iapId, MTPurchaseResult result)
    {
        // Only a successful purchase of the IAP_KEY item marks completion; Refresh then closes the
        // activity.
        if (result == MTPurchaseResult.Success)
        {
            var iapItem = IAPConfig.Current.GetIAPItemByID(iapId);
            if (iapItem != null && iapItem.iapKey == IAP_KEY)
            {
                GetUserModel().isCompleted = true;
            }
        }
    }
    #endregion
}

#endregion
