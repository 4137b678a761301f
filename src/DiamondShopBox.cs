/*
 * A shop popup that lists regular purchase items, an optional saving-pot entry and time-limited
 * gift offers, and sizes its scrolling layout to fit them. The static part tracks gift offers
 * across sessions. CheckNewGift ends expired gifts and picks a new one by one of three rules,
 * NewGiftStart records its start time and the next allowed gift time, and EndOfGift removes it and
 * pulls that time forward. Only NextGiftTime, CostCoin, lastIap, CurrentGift and lastGiftTime are
 * serialized, so after DeserializeFromJson a call to RecoverLastIap rebuilds the gift list.
 * StartBuy and FinishedBuy switch button states around a purchase and set IsBuying, which stops
 * CanEscape from closing the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;
using QuabeRex.Utils;
using Spine.Unity;

using ScientificRevenuePlugin;

public class DiamondShopBox : PopupPanel
{	
	public DiamondShopItem[] items;

	/// <summary>
	/// Popup data read in OnShowEffectStart; UpdateList, UnFold and the close paths all read it, so
	/// they need the panel to have been shown first.
	/// </summary>
	DiamondShopBoxInfo _info;
    public GameObject MoreBtn;

	public RectTransform Rect_Grid;
	public RectTransform Rect_Gift;
	public RectTransform Rect_Normail;

	public RectTransform BgRect;
	public ScrollRect scrollRect;

	SaveMoneyActivityController saveMoneyActivityController;

	/// <summary>
	/// Static, so it stays set across shop instances until FinishedBuy or the saving-pot callbacks
	/// clear it.
	/// </summary>
	public static bool IsBuying = false;

    public static int CostCoin;
    static DiamondPayItem lastIap;
    /// <summary>
    /// The single gift that blocks CheckNewGift from choosing another; it is also the only gift
    /// saved by SerializeToJson.
    /// </summary>
    public static DiamondPayItem CurrentGift;
    /// <summary>
    /// Gifts on offer, kept in step with GiftItmesStartTime, which holds each gift's start
    /// timestamp keyed by iapKey.
    /// </summary>
    static List<DiamondPayItem> CurrentGiftItems = new List<DiamondPayItem>();
    public static Dictionary<string, int> GiftItmesStartTime = new Dictionary<string, int>();
    public static string DiamondGiftStateEvent = "DiamondGiftStateEvent";
    /// <summary>
    /// Timestamp before which no new gift may be chosen; 0 means no gift has been started yet,
    /// which sends CheckNewGift to FirstTimeGiftLogic.
    /// </summary>
    public static int NextGiftTime = 0;
    public static int lastGiftTime = 0;

    bool _foldUI = true;

    bool savingPot
    {
        get{
            return saveMoneyActivityController != null && saveMoneyActivityController.GetActivityStatus() == ActivityStatus.Started;
        }
    }
    /// <summary>
    /// Folding only matters when gifts or the saving pot take space; with neither, the shop shows
    /// the full list even before UnFold.
    /// </summary>
    bool FoldUI
    {
        get{
            return _foldUI && (CurrentGiftItems.Count > 0 || savingPot);
        }
    }

    /// <summary>
    /// Rebuilds the list and tracks the event only when the folded state actually changes, so
    /// repeated calls do nothing.
    /// </summary>
    public void UnFold()
    {
        var pre = FoldUI;
        _foldUI = false;
        if(pre != FoldUI)
        {
            UpdateList();
            if(!FoldUI)
            {
                Tracker.Instance.Track("shop",new string[]{"UnFoldUI", _info.paySourceVia.ToString()});
            }
        }
    }

    /// <summary>
    /// All buttons are disabled first and then the chosen item's own buttons, which are also
    /// children of the panel, are switched to loading; the reverse order would overwrite the
    /// loading state.
    /// </summary>
    public void StartBuy(DiamondShopItem buyItem)
    {
        IsBuying = true;
        var btns = GetComponentsInChildren<UIButtonStatusHandle>();
        if(btns != null)
        {
            for(int i = 0; i < btns.Length; i++)
            {
                btns[i].SetStatus(UIButtonStatus.disenable);
            }
        }
        btns = buyItem.gameObject.GetComponentsInChildren<UIButtonStatusHandle>();
        if(btns != null)
        {
            for(int i = 0; i < btns.Length; i++)
            {
                btns[i].SetStatus(UIButtonStatus.loading);
            }
        }
    }
    /// <summary>
    /// OnClose runs before the buttons are re-enabled, so the panel is hidden and any previous
    /// panel restored as soon as the purchase ends.
    /// </summary>
    public void FinishedBuy()
    {
        IsBuying = false;
        OnClose();
        var btns = GetComponentsInChildren<UIButtonStatusHandle>();
        if(btns != null)
        {
            for(int i = 0; i < btns.Length; i++)
            {
                btns[i].SetStatus(UIButtonStatus.enable);
            }
        }
    }

    protected override void Awake ()
	{
		base.Awake ();
        // The gift area stays hidden until UpdateList finds at least one gift to show.
        Rect_Gift.gameObject.SetActive(false);
	}

	protected override void OnShowEffectStart()
	{
		base.OnShowEffectStart ();
		_info=_popupPanelAnimInfo.data as DiamondShopBoxInfo;

		Tracker.Instance.Track("shop",new string[]{"EntryShop", _info.paySourceVia.ToString()});

		ScientificRevenueManager.NotifyPaymentWallViewed (_info.adKey, _info.paySourceVia.ToString ());

		// A new gift is checked without its popup before the list is built, so a gift that starts
		// now appears in the shop itself.
		CheckNewGift(false);
        UpdateList();
	}
    public void UpdateList()
    {
        DiamondPayConfig config = DiamondPayConfig.Current;
        if(config == null || _info.shopItemList == null)
        {
            MTDebug.LogError("[DiamondShopBox] diamondPayConfig == null || _info.shopItemList == null");
            return;
        }

        // Fetched on every call so savingPot reflects the activity's current status.
        saveMoneyActivityController = ActivityManager.Instance.GetController<SaveMoneyActivityController>(ActivityType.DailyEvent_SaveMoney, false);

        List<DiamondPayItem> items = new List<DiamondPayItem>();
        // Slot budget for regular items. When folded, the saving pot and any gift each take 2, and
        // one more is removed if anything was taken: pot and gift give 6-2-2=2, then 1; a gift
        // alone gives 4, then 3; nothing taken stays 6.
        int maxItems = 6;
        if(FoldUI)
        {
            if(savingPot)
            {
                maxItems -= 2;
            }
            if(CurrentGiftItems.Count > 0)
            {
                maxItems -= 2;
            }
            maxItems -= maxItems == 6 ? 0 : 1;
        }

        if(savingPot)
        {
            // The item with IAP_KEY_TARGET is placed first, then the other items fill the
            // remaining slots in list order.
            var saveMoneyIapKey = SaveMoneyActivityController.IAP_KEY_TARGET;
            var log = Rect_Normail.Find("savingPotItem").gameObject;
            log.SetActive(true);
            Rect_Normail.Find("savingPotItem_0").gameObject.SetActive(true);
            foreach(var iapItem in _info.shopItemList)
            {
                if(maxItems <= 0)
                    break;
                
                if(iapItem.iapKey == saveMoneyIapKey)
                {
                    maxItems--;
                    items.Add(iapItem);
                    break;
                }
            }
            foreach(var iapItem in _info.shopItemList)
            {
                if(maxItems <= 0)
                    break;

                if(iapItem.iapKey != saveMoneyIapKey)
                {
                    maxItems--;
                    items.Add(iapItem);
                }
            }

            var saveMoneyItem = log.GetComponent<DiamondShopItemSavePot>();
            // The pot entry itself is built from the IAP_KEY item, not from the IAP_KEY_TARGET
            // item added to the list.
            var item = IAPConfig.Current.GetIAPItemByKey(SaveMoneyActivityController.IAP_KEY);
            saveMoneyItem.UpdateDiamondPayItem(this, item.iapID, item.iapKey, _info.paySourceVia);
            saveMoneyItem.InitSavePot(saveMoneyActivityController);

        }else{
            Rect_Normail.Find("savingPotItem").gameObject.SetActive(false);
            Rect_Normail.Find("savingPotItem_0").gameObject.SetActive(false);
            foreach(var iapItem in _info.shopItemList)
            {
                if(maxItems > 0)
                {
                    maxItems --;
                    items.Add(iapItem);
                }else{
                    break;
                }
            }
        }

        // Slots beyond the chosen items are hidden; filled slots are reactivated by
        // UpdateDiamondPayItem.
        for(var i = 0; i < this.items.Length; i++)
        {
            if(i < items.Count)
            {
                this.items[i].UpdateDiamondPayItem(this, items[i], _info.paySourceVia);
            }else{
                this.items[i].gameObject.SetActive(false);
            }
        }

        // The button shows whenever fewer than 6 regular items were placed.
        MoreBtn.SetActive(items.Count < 6);

        List<DiamondPayItem> giftItems = new List<DiamondPayItem>();
        // When folded only the first gift is kept; otherwise every current gift is.
        for(int i = 0 ; i < CurrentGiftItems.Count; i++)
        {
            if(FoldUI)
            {
                if(i == 0)
                {
                    giftItems.Add(CurrentGiftItems[i]);
                }
            }else{
                giftItems.Add(CurrentGiftItems[i]);
            }
        }
        if(giftItems.Count > 0)
        {
            Rect_Gift.gameObject.SetActive(true);
            var itemGold = Rect_Gift.transform.Find("shopItemGift").GetComponent<DiamondShopItem>();
            // Only the first gift has a view ("shopItemGift"); later gifts get no item and are
            // skipped.
            for(var i = 0; i < giftItems.Count; i++)
            {
                DiamondShopItem item = null;
                if(i == 0)
                {
                    item = itemGold;
                }
                if(item != null)
                    item.UpdateDiamondPayItem(this, giftItems[i], _info.paySourceVia);
            }
        }

        // Widths in layout units: each gift takes 596 and each column of two sale items 437, minus
        // 20 spacing. With no gifts giftWidth is -20, which cancels hdis in realWidth.
        int giftWidth = giftItems.Count * 596 - 20;
        int maxWidth = giftItems.Count == 0 ? 1550 : 1730;
        int hdis = 20;
        int line = 0;
        if(savingPot)
        {
            // The saving pot counts as two items. Example: 3 items plus the pot give count 5, so 3
            // columns and saleWidth 1291; with one gift realWidth is 576+1291+20=1887, plus 65 is
            // 1952, above 1730, so scrolling turns on and the background is clamped to 1730.
            var count = items.Count + 2;
            line = count/2 + count%2;
        }else{
            var count = items.Count;
            line = count/2 + count%2;
        }
        int saleWidth = line * 437 - 20;

        Rect_Gift.sizeDelta = new Vector2(giftWidth, Rect_Gift.sizeDelta.y);
        Rect_Normail.sizeDelta = new Vector2(saleWidth, Rect_Normail.sizeDelta.y);


        int realWidth = giftWidth + saleWidth + hdis;
        Rect_Grid.sizeDelta = new Vector2(realWidth, Rect_Grid.sizeDelta.y);
        realWidth += 65;

        if(realWidth > maxWidth)
        {
            scrollRect.horizontal = true;
            realWidth = maxWidth;
        }else{
            scrollRect.horizontal = false;
        }
        BgRect.sizeDelta = new Vector2(realWidth, BgRect.sizeDelta.y);
    }

    #region

    /// <summary>
    /// Returns true after the base check even while buying, but only closes the panel when no
    /// purchase is in progress.
    /// </summary>
    public override bool CanEscape()
    {
        if(!base.CanEscape())
        {
            return false;
        }
        if(!IsBuying)
        {
            OnClose();
        }
        return true;
    }

    /// <summary>
    /// Reopens the panel recorded in backType in Recover mode, casting _info.data to the type that
    /// panel expects, then hides this shop.
    /// </summary>
    void OnClose()
    {
        ScientificRevenueManager.NotifyPaymentWallClosed ();
        if(_info.backType == typeof(EnergyBox)) {
            PopupPanelManager.Current.ShowEnergyBox ((EnergyBoxInfo)_info.data, PopupPanelWayType.Recover);
        } else if (_info.backType == typeof(PropBuyBox)){
            PopupPanelManager.Current.ShowPropBuyBox ((PropBuyInfo)_info.data, PopupPanelWayType.Recover);
        } else if(_info.backType == typeof(TimeSpeedUpBox)) {
            PopupPanelManager.Current.ShowTimeSpeedUpBox ((string)_info.data, PopupPanelWayType.Recover, null);
        } else if(_info.backType == typeof(MorePropBuyPanel)) {
            PopupPanelManager.Current.ShowMorePropBuyBox ((PropBuyInfo)_info.data, PopupPanelWayType.Recover);
        }

        PopupPanelManager.Current.HideDiamondShopBox (this);
    }

    public void ClickClose()
    {
        Tracker.Instance.Track("shop",new string[]{"ClickClose", _info.paySourceVia.ToString()});
        OnClose();
    }

    /// <summary>
    /// Grade of the most expensive purchase made between the last gift start and now, or -1 when
    /// there is none or its pay item is not configured.
    /// </summary>
    public static int PurchasedGrade
    {
        get
        {
            var timeStamp = (int)TimeUtil.GetUTCTimestamp(true);
            var purchaseKey = GameManager.Instance.User.GetExpensivestPurchaseRecord(lastGiftTime, timeStamp);
            if(purchaseKey != null)
            {
                var purchaseItem = DiamondPayConfig.Current.GetPayItem(purchaseKey);
                if(purchaseItem != null)
                {
                    return purchaseItem.Grade;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Remaining seconds of a gift: its DurationTime minus the time since its start, clamped at 0.
    /// Example: started at 1000, now 1300, duration 600 gives 300. A key without a start time, or
    /// not in CurrentGiftItems, gives 0.
    /// </summary>
    public static int GetLeftTime(string key)
    {
        if(GiftItmesStartTime.ContainsKey(key))
        {
            var timeStamp = (int)TimeUtil.GetUTCTimestamp(true);
            int dTime = timeStamp - GiftItmesStartTime[key];
            foreach(var item in CurrentGiftItems)
            {
                if(item.iapKey == key)
                {
                    return Mathf.Max(item.DurationTime - dTime, 0);
                }
            }    
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the gift list from the deserialized CurrentGift, using lastGiftTime as its start,
    /// and drops it if it has already run out. Dictionary.Add throws on a key that is already
    /// present, so this expects the start times not to hold that gift yet. It also registers the
    /// purchase result handler on each call.
    /// </summary>
    public static void RecoverLastIap()
    {
        if(CurrentGift != null)
        {
            CurrentGiftItems.Add(CurrentGift);
            GiftItmesStartTime.Add(CurrentGift.iapKey, lastGiftTime);
            int leftTime = GetLeftTime(CurrentGift.iapKey);
            if(leftTime <= 0)
            {
                CurrentGiftItems.Remove(CurrentGift);
                GiftItmesStartTime.Remove(CurrentGift.iapKey);
                CurrentGift = null;
            }else{
                EventManager.ExecuteEvent(DiamondGiftStateEvent, true);
            }
        }
        EventManager.RegisterEvent<PurchaseResult>(MTPurchaseBillingHelper.PurchaseResultEvent, PurchaseResult);
    }

    public static bool CheckNewGift(bool showPop = true)
    {
        var timeStamp = (int)TimeUtil.GetUTCTimestamp(true);
        // Walks backwards so that EndOfGift can remove entries without shifting the ones still to
        // visit.
        for(var i = CurrentGiftItems.Count-1; i >= 0; i--)
        {
            var item = CurrentGiftItems[i];
            if(timeStamp - GiftItmesStartTime[item.iapKey] >= item.DurationTime)
            {
            }
            if(GetLeftTime(item.iapKey) <= 0)
            {
                EndOfGift(CurrentGiftItems[i]);
            }
        }

        // While the gift box asset bundle is missing, current gifts are ended, a download is
        // started and no new gift is chosen on this call.
        bool hasMissingAsset = Singleton<AssetBundleManager>.Instance.HasMissingAssets(true, "CoinSaleGiftBox.ab".ToLower());
        if(hasMissingAsset)
        {
            for(int i = 0; i < CurrentGiftItems.Count ; i++)
            {
                EndOfGift(CurrentGiftItems[i]);
            }
            Singleton<AssetBundleManager>.Instance.DownloadMissingAssets(true, "CoinSaleGiftBox.ab".ToLower());
            return false;
        }

        // Only one gift is chosen at a time; a running CurrentGift blocks a new one.
        if(CurrentGift != null)
            return false;

        DiamondPayItem diamondPayItem = null;

        // Scientific Revenue users get offers from its slots; other users take the first-time
        // rules until a gift has set NextGiftTime, then the repeat rules.
        if(ScientificRevenueManager.isSrUser) {
            diamondPayItem = SrGiftLogic();
        } else if (NextGiftTime == 0) {
            diamondPayItem = FirstTimeGiftLogic ();
        } else {
            diamondPayItem = NextTimeGiftLogic ();
        }

        if(diamondPayItem != null)
        {
            // Tags the user when a purchase happened since the last gift started, so later slot
            // choices can use it.
            var purchaseRecord = GameManager.Instance.User.GetExpensivestPurchaseRecord(lastGiftTime, timeStamp);
            if(purchaseRecord != null) {
                ScientificRevenueManager.AddUserTag ("PurchaseLastInterval");
            } else {
                ScientificRevenueManager.RemoveUserTag ("PurchaseLastInterval");
            }

            // Returns true only when the gift popup was shown.
            return NewGiftStart(diamondPayItem, "AutoPop", showPop);
        }

        return false;
    }

    /// <summary>
    /// Ends a current gift when a successful result (code 0) matches it.
    /// </summary>
    static void PurchaseResult(PurchaseResult result)
    {
        for(int i = 0; i < CurrentGiftItems.Count ; i++)
        {
            if(result.iapKey == CurrentGiftItems[i].iapId && result.code == 0)
            {
                EndOfGift(CurrentGiftItems[i]);
            }
        }
    }

    static DiamondPayItem SrGiftLogic()
    {
        var comeOutLevel = CommonConfig.FirstPromotionComeOutLevel;
        int purchaseGrade = PurchasedGrade;

        var timeStamp = (int)QuabeRex.Utils.TimeUtil.GetUTCTimestamp (true);
        var user = GameManager.Instance.User;
        // Whole days since install: a user who installed 200000 seconds ago is on day 2.
        int gameStartDay = (timeStamp - user.InstallTime)/60/60/24;

        DiamondPayItem diamondPayItem = null;

        if(timeStamp > NextGiftTime
            && user.CurrMaxLevel >= comeOutLevel
            && gameStartDay >= CommonConfig.FirstPromotionComeOutDay) {

            SRIAP iap = null;
            string srAdKey = string.Empty;

            string lastPurchase = GameManager.Instance.User.GetExpensivestPurchaseRecord(int.MinValue, int.MaxValue);
            // The NewNeighborDeal slot is tried only for a user with no purchase on record before
            // any gift has started; otherwise, or when that slot gives no item, the DailyPromo
            // slot is used. Only the first slot is taken.
            if(string.IsNullOrEmpty(lastPurchase) && NextGiftTime == 0) {
                var solts = ScientificRevenueManager.GetSolts ("NewNeighborDeal");
                if(solts.Length > 0) {
                    iap = SrDataConfig.Instance.GetIap(solts[0]);
                    srAdKey = "NewNeighborDeal";
                }
            }

            if(iap == null) {
                var solts = ScientificRevenueManager.GetSolts ("DailyPromo");
                if(solts.Length > 0) {
                    iap = SrDataConfig.Instance.GetIap(solts[0]);
                    srAdKey = "DailyPromo";
                }
            }

            if(iap != null) {
                diamondPayItem = new DiamondPayItem(srAdKey, iap);
            }
        }

        return diamondPayItem;
    }

    static DiamondPayItem FirstTimeGiftLogic()
    {
        var comeOutLevel = CommonConfig.FirstPromotionComeOutLevel;
        int purchaseGrade = PurchasedGrade;

        var timeStamp = (int)QuabeRex.Utils.TimeUtil.GetUTCTimestamp (true);
        var user = GameManager.Instance.User;
        int gameStartDay = (timeStamp - user.InstallTime)/60/60/24;

        DiamondPayItem diamondPayItem = null;

        // After OtherPromotionComeOutDay, a user below the coin limit gets the grade 0 item when
        // purchaseGrade is 0, otherwise the next grade after it. Between the first and other
        // come-out days, only a user below the first coin limit with purchaseGrade 0 gets the
        // grade 0 item.
        if(user.CurrMaxLevel >= comeOutLevel) {
            if(gameStartDay >= CommonConfig.OtherPromotionComeOutDay) {
                if(user.CashBase < CommonConfig.OtherPromotionComeOutCoins) {
                    if(purchaseGrade == 0) {
                        diamondPayItem = DiamondPayConfig.Current.GetPayGiftItemByGrace (0, false);
                    } else {
                        diamondPayItem = DiamondPayConfig.Current.GetPayGiftItemNextGrace (purchaseGrade, true);
                    }
                }
            } else if (gameStartDay >= CommonConfig.FirstPromotionComeOutDay) {
                if(user.CashBase < CommonConfig.FirstPromotionComeOutCoins && purchaseGrade == 0) {
                    diamondPayItem = DiamondPayConfig.Current.GetPayGiftItemByGrace (0, false);
                }
            }
        }



        if(diamondPayItem != null) {
            return diamondPayItem;
        } else {
            return null;
        }
    }

    static DiamondPayItem NextTimeGiftLogic()
    {
        DiamondPayItem diamondPayItem = null;
        var timeStamp = (int)TimeUtil.GetUTCTimestamp(true);
        if(timeStamp > NextGiftTime)
        {
            // With no previous gift the base grade is 0. A purchase since the last gift moves the
            // offer to the next grade, spent coins (CostCoin) with no purchase use the grade
            // itself, where 0 becomes 2, and neither moves to the previous grade.
            var grade = (lastIap == null ? 0 : lastIap.Grade);
            if(PurchasedGrade >= 0)
            {
                diamondPayItem = DiamondPayConfig.Current.GetPayGiftItemNextGrace(grade, true);
            }else if(CostCoin > 0)
            {
                if(grade == 0)
                    grade = 2;
                diamondPayItem = DiamondPayConfig.Current.GetPayGiftItemByGrace(grade, false);
            }
            else
            {
                diamondPayItem = DiamondPayConfig.Current.GetPayGiftItemPreviousGrace(grade, false);
            }
        }


        if(diamondPayItem != null)
        {
            var user = GameManager.Instance.User;
            // The chosen gift is offered only when the user's CashBase is below its ComeOutCoins.
            if(user.CashBase < diamondPayItem.ComeOutCoins)
            {
                return diamondPayItem;
            }
        }

        return null;
    }

    static public bool NewGiftStart(DiamondPayItem giftItem, string sourse, bool showPop = true)
    {
        if(giftItem == null)
        {
            return false;
        }
        var timeStamp = (int)TimeUtil.GetUTCTimestamp(true);

        // The next gift may come after this one's duration plus its interval: now 1000, interval
        // 3600 and duration 600 give 5200.
        NextGiftTime = timeStamp + giftItem.GetIntervalTime() + giftItem.DurationTime;
        CostCoin = 0;
        lastIap = giftItem;
        CurrentGift = giftItem;
        lastGiftTime = timeStamp;

        // A gift already listed only has its timer restarted, so the list gets no duplicate.
        if(GiftItmesStartTime.ContainsKey(giftItem.iapKey))
        {
            GiftItmesStartTime[giftItem.iapKey] = timeStamp;
        }else{
            CurrentGiftItems.Add(giftItem);
            GiftItmesStartTime.Add(giftItem.iapKey, timeStamp);
        }

        EventManager.ExecuteEvent(DiamondGiftStateEvent, true);
        Tracker.Instance.Track("giftBoxActive", giftItem.iapId, giftItem.iapKey);
        if(showPop)
        {
            PopupPanelManager.Current.ShowSaleGiftBoxUI(giftItem, sourse);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Remaining time is read before the start time is removed, because GetLeftTime returns 0 once
    /// the key is gone. Subtracting it counts the interval from now: 300 seconds left and
    /// NextGiftTime 5200 give 4900.
    /// </summary>
    static void EndOfGift(DiamondPayItem giftItem)
    {
        if(giftItem == null)
        {
            return;
        }
        if(CurrentGift != null && giftItem.iapKey == CurrentGift.iapKey)
        {
            CurrentGift = null;
        }
        NextGiftTime -= GetLeftTime(giftItem.iapKey);
        GiftItmesStartTime.Remove(giftItem.iapKey);

        CurrentGiftItems.Remove(giftItem);



        EventManager.ExecuteEvent(DiamondGiftStateEvent, false);
    }

    /// <summary>
    /// Only a whole load restores the fields; a missing current gift becomes null. CurrentGiftItems
    /// is not filled here, which RecoverLastIap handles.
    /// </summary>
    static public void DeserializeFromJson(MTJSONObject curJson, UserDataDeserializeType type)
    {
        if (curJson == null)
        {
            return;
        }
        if (type == UserDataDeserializeType.whole)
        {
            NextGiftTime = curJson.GetInt("DiamondGift_NextGiftTime");
            CostCoin = curJson.GetInt("DiamondGift_CostCoin");

            var iapItemJson = curJson.Get("DiamondGift_lastIap");
            if (iapItemJson != null && iapItemJson.isDict)
            {
                lastIap = new DiamondPayItem();
                lastIap.DeserializeFromJson(iapItemJson);
            }
            var curItemJson = curJson.Get("DiamondGift_currentIap");
            if (curItemJson != null && curItemJson.isDict)
            {
                CurrentGift = new DiamondPayItem();
                CurrentGift.DeserializeFromJson(curItemJson);
            }
            else
            {
                CurrentGift = null;
            }

            lastGiftTime = curJson.GetInt("DiamondGift_lastGiftTime");
        }
    }

    /// <summary>
    /// Returns null for any type other than whole; null gifts are left out rather than written as
    /// empty entries.
    /// </summary>
    static public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        if (type == UserDataSerializeType.whole)
        {
            MTJSONObject curJson = MTJSONObject.CreateDict();


            curJson.Set("DiamondGift_NextGiftTime", NextGiftTime);
            curJson.Set("DiamondGift_CostCoin", CostCoin);
            if(lastIap != null)
                curJson.Set("DiamondGift_lastIap", lastIap.SerializeToJson());

            if(CurrentGift != null)
                curJson.Set("DiamondGift_currentIap", CurrentGift.SerializeToJson());

            curJson.Set("DiamondGift_lastGiftTime", lastGiftTime);

            return curJson;
        }
        return null;
    }

    /// <summary>
    /// Clears every static gift field and collection, back to the never-offered state that sends
    /// CheckNewGift to FirstTimeGiftLogic.
    /// </summary>
    public static void Reset()
    {
        NextGiftTime = 0;
        CostCoin = 0;

        lastIap = null;
        lastGiftTime = 0;
        CurrentGift = null;
        CurrentGiftItems.Clear();
        GiftItmesStartTime.Clear();
    }
    #endregion
}
