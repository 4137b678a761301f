using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

public class PopupPanelManager : MonoBehaviour
{
    public static PopupPanelManager Current { get; private set; }

    private const string AlertUrl = "Popup/Alert";

    private readonly List<PopupPanel> _panels = new List<PopupPanel>();
    private readonly Dictionary<PopupPanel, Action> _onClose = new Dictionary<PopupPanel, Action>();
    private readonly Dictionary<PopupPanelType, PopupPanel> _alerts = new Dictionary<PopupPanelType, PopupPanel>();
    private ShowStartBoxReason _startBoxReason = ShowStartBoxReason.fromMapButton;

    void Awake()
    {
        // One manager for the whole game; boxes are dropped on each scene change through Reset.
        if (Current != null && Current != this)
        {
            Destroy(gameObject);
            return;
        }
        Current = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // The back key: the top box that can escape closes; with none, the quit box asks. Nothing
        // while a level's tutorial holds the key.
        if (!Input.GetKeyDown(KeyCode.Escape))
            return;
        if (LevelController.Current != null && LevelController.Current.IsBackBtnBlocked)
            return;
        if (!EscapeTraverse.CanEscape())
            ShowQuitGameConfirmBox();
    }

    /// <summary>
    /// Drops the boxes of the scene left, as on a scene change. A box shown where no scene UI was
    /// (the launcher's alerts) waits under this manager for the next scene's UI (UIManager.SetCanvas).
    /// </summary>
    public void Reset()
    {
        foreach (PopupPanel panel in _panels.ToArray())
        {
            if (panel != null && panel.transform.parent == transform)
                continue;
            _panels.Remove(panel);
            if (panel != null)
            {
                _onClose.Remove(panel);
                Destroy(panel.gameObject);
            }
        }
    }

    public PopupPanel ShowBox(PopupPanelAnimInfo animInfo)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(animInfo.url), transform);
        // Named after its prefab, as the boxes are found under UI/Box.
        go.name = animInfo.url.Substring(animInfo.url.LastIndexOf('/') + 1);
        // Boxes go to the scene UI's box holder, above the shared dimming overlay; without a scene
        // UI (the launcher) they stay under this manager.
        UIManager.Instance.AddToHolder(UIHolderType.Box, go.transform, false);
        if (UIBoxOverlay.Current == null)
        {
            GameObject overlay = new GameObject("UIBoxOverlay");
            overlay.AddComponent<RectTransform>();
            overlay.transform.SetParent(go.transform.parent, false);
            overlay.transform.SetAsFirstSibling();
            overlay.AddComponent<UIBoxOverlay>();
        }
        PopupPanel panel = go.GetComponent(animInfo.popupPanelType) as PopupPanel;
        if (panel == null)
            panel = go.AddComponent(animInfo.popupPanelType) as PopupPanel;
        _panels.Add(panel);
        // A box whose prefab holds its script woke on Instantiate, under this manager: the overlay picks it now.
        UIBoxOverlay.StaticUpdateView();
        panel.ShowPopupPanel(animInfo);
        return panel;
    }

    // A box of the type, from its prefab under Popup/.
    private static PopupPanelAnimInfo AnimInfo(Type type, object data)
    {
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = type;
        animInfo.url = "Popup/" + type.Name;
        animInfo.data = data;
        return animInfo;
    }

    private PopupPanel Show(Type type, object data, string trackV4 = null, Action onClose = null)
    {
        PopupPanelAnimInfo animInfo = AnimInfo(type, data);
        animInfo.trackV4 = trackV4;
        PopupPanel panel = ShowBox(animInfo);
        if (onClose != null)
            _onClose[panel] = onClose;
        return panel;
    }

    /// <summary>
    /// An alert of a type other than Default shows once while it is up.
    /// </summary>
    public void ShowAlert(PopupPanelType type, AlertInfo info, AlertType alertType)
    {
        PopupPanel shown;
        if (type != PopupPanelType.Default && _alerts.TryGetValue(type, out shown) && shown != null && !shown.IsHide())
            return;
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(Alert);
        animInfo.url = AlertUrl;
        animInfo.data = info;
        Alert alert = (Alert)ShowBox(animInfo);
        alert.ShowButtons(alertType);
        _alerts[type] = alert;
    }

    /// <summary>
    /// Hides a shown box (it is destroyed once hidden).
    /// </summary>
    public void HideBox(PopupPanel box)
    {
        if (box == null)
            return;
        box.Hide();
        Action onClose;
        if (_onClose.TryGetValue(box, out onClose))
        {
            _onClose.Remove(box);
            onClose();
        }
    }

    /// <summary>
    /// Why the start box was last opened.
    /// </summary>
    public ShowStartBoxReason GetShowStartBoxReason()
    {
        return _startBoxReason;
    }

    public void OnPanelDestroyed(PopupPanel panel)
    {
        _panels.Remove(panel);
        _onClose.Remove(panel);
    }

    public void ShowConfirmBox(ConfirmBoxInfo info)
    {
        Show(typeof(ConfirmBox), info);
    }

    public void ShowStartBox(int level, PopupPanelWayType wayType, ShowStartBoxReason reason, Action onClose = null)
    {
        // keepSameReason reopens the box (back from a box it led to) under the reason it had.
        if (reason != ShowStartBoxReason.keepSameReason)
            _startBoxReason = reason;
        LevelStart.LevelId = level;
        Show(typeof(LevelStart), level, null, onClose);
    }

    public void HideAddStarBox(AddStarBox box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void HideBalloomPromptAddFive(BalloonCollectPromptAddFive box)
    {
        HideBox(box);
    }

    public void ShowBalloonActivityMainUI(bool isAuto)
    {
        Show(typeof(BalloonActivityMainUI), isAuto);
    }

    public void HideBalloonActivityMainUI(BalloonActivityMainUI box)
    {
        HideBox(box);
    }

    public void ShowCharacterInfoBox(CharacterInfoBoxData data)
    {
        Show(typeof(CharacterInfoPanel), data);
    }

    public void HideCharacterInfoBox(CharacterInfoPanel box)
    {
        HideBox(box);
    }

    public void ShowCheatBox()
    {
        Show(typeof(CheatPanel), null);
    }

    public void HideCheatBox(CheatPanel box)
    {
        HideBox(box);
    }

    public void HideCongratulationTip(CongratulationTip box)
    {
        HideBox(box);
    }

    public void ShowDailyBonus()
    {
        Show(typeof(HopUIDailyBonus), null);
    }

    public void HideDailyBonus(HopUIDailyBonus box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowDiamondShopBox(DiamondShopBoxInfo info)
    {
        Show(typeof(DiamondShopBox), info);
    }

    /// <summary>
    /// The map's shop button: the shop with no box to go back to.
    /// </summary>
    public void ShowDiamondShopBox()
    {
        ShowDiamondShopBox(new DiamondShopBoxInfo(PaySourceVia.Map, null, null));
    }

    public void HideDiamondShopBox(DiamondShopBox box)
    {
        HideBox(box);
    }

    public void ShowEasterDayActivityMainUI(bool isAuto)
    {
        Show(typeof(EasterDayActivityMainUI), isAuto);
    }

    public void HideEasterDayActivityMainUI(EasterDayActivityMainUI box)
    {
        HideBox(box);
    }

    public void ShowEasterDayMapEnegyUI()
    {
        Show(typeof(EasterDayActivityMapEnegyUI), null);
    }

    public void HideEasterDayMapEnegyUI(EasterDayActivityMapEnegyUI box)
    {
        HideBox(box);
    }

    /// <summary>
    /// Back from the box it led to (Recover), the lives box that went there comes back, on top,
    /// rather than a second one; otherwise a new one shows.
    /// </summary>
    public void ShowEnergyBox(EnergyBoxInfo info, PopupPanelWayType wayType)
    {
        EnergyBox box = wayType == PopupPanelWayType.Recover ? _panels.Find(p => p != null && p is EnergyBox) as EnergyBox : null;
        if (box == null)
        {
            Show(typeof(EnergyBox), info);
            return;
        }
        box.transform.SetAsLastSibling();
        box.ShowPopupPanel(AnimInfo(typeof(EnergyBox), info));
        UIBoxOverlay.StaticUpdateView();
    }

    /// <summary>
    /// Going to another box (Recover, Goto), the lives box is only put aside until that box leads
    /// back; any other close hides it for good.
    /// </summary>
    public void HideEnergyBox(EnergyBox box, PopupPanelWayType wayType, PopupPanelCloseType closeType, string gotoType = null)
    {
        if (wayType == PopupPanelWayType.Recover && closeType == PopupPanelCloseType.Goto)
        {
            box.gameObject.SetActive(false);
            UIBoxOverlay.StaticUpdateView();
            return;
        }
        HideBox(box);
    }

    public void ShowEvaluationBox()
    {
        Show(typeof(EvaluationBox), null);
    }

    public void HideEvaluationBox(EvaluationBox box)
    {
        HideBox(box);
    }

    public void ShowRatingTransistionPopup()
    {
        Show(typeof(RatingGameFeedbackBox), null);
    }

    public void HideRatingGameFeedbackBox(RatingGameFeedbackBox box)
    {
        HideBox(box);
    }

    public void ShowFB1stLoginAwardBox()
    {
        Show(typeof(FacebookConnectedBox), null);
    }

    public void HideFacebookConnectedBox(FacebookConnectedBox box)
    {
        HideBox(box);
    }

    public void ShowFoodTruckActivityMainUI(bool? isAuto = null)
    {
        // Opened by the activity (isAuto given) or from its entry (null).
        Show(typeof(FoodTruckActivityMainUI), isAuto);
    }

    public void HideFoodTruckActivityMainUI(FoodTruckActivityMainUI box)
    {
        HideBox(box);
    }

    public void ShowInputNameBox(string key)
    {
        Show(typeof(InputNameBox), key);
    }

    public void ShowLanguageSettingBox()
    {
        Show(typeof(LanguageSettingBox), null);
    }

    /// <summary>
    /// The map's settings button.
    /// </summary>
    public void ShowSettingBox()
    {
        Show(typeof(SettingBox), null);
    }

    public void HideSettingBox(SettingBox box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowNetworkDisconnectivityBox()
    {
        Show(typeof(NetworkDisconnectivityBox), null);
    }

    public void HideNetworkDisconnectivityBox(NetworkDisconnectivityBox box)
    {
        HideBox(box);
    }

    public void ShowNoVideoAdsBox()
    {
        // The box's own text says that no video is ready.
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(Alert);
        animInfo.url = "Popup/NoVideoAdsBox";
        ShowBox(animInfo);
    }

    public void ShowNotEnoughStorageBox()
    {
        Show(typeof(NotEnoughStorageBox), null);
    }

    public void HideNotEnoughStorageBox(NotEnoughStorageBox box)
    {
        HideBox(box);
    }

    public void HideNotiPromptBox(NoticeBox box, NoticeBoxInfo info, PopupPanelCloseType closeType)
    {
        HideBox(box);
        if (info != null && info.exitEvent != null)
            info.exitEvent(info.parameter);
    }

    public void ShowOpenGiftView(OpenGiftView.Data data)
    {
        Show(typeof(OpenGiftView), data);
    }

    public void ShowPropBuyBox(PropBuyInfo info, PopupPanelWayType wayType)
    {
        Show(typeof(PropBuyBox), info);
    }

    public void HidePropBuyBox(PropBuyBox box, PropBuyInfo info, PopupPanelWayType wayType, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowMorePropBuyBox(PropBuyInfo info, PopupPanelWayType wayType)
    {
        Show(typeof(MorePropBuyPanel), info);
    }

    public void ShowPropClaimBox(PropClaimInfo info, PopupPanelWayType wayType)
    {
        Show(typeof(PropClaimBox), info);
    }

    // The prop unlocked by the level just passed comes with its starting count, however the box is closed. A locked
    // prop's stock already holds that count hidden when the new player's stock began with it (StartPropModel.num), so
    // only what is short of it is added.
    public void HidePropClaimBox(PropClaimBox box, PropClaimInfo info, PopupPanelWayType wayType, PopupPanelCloseType closeType)
    {
        UserModel user = GameManager.Instance.User;
        if (info.type == 1)
        {
            int held = user.GetStartProp((StartPropType)info.id, true);
            if (held < info.num)
                user.AddStartProp((StartPropType)info.id, info.num - held, TrackGotSource.PassLevel);
        }
        else if (info.type == 2)
        {
            int held = user.GetProp((PropsType)info.id, true);
            if (held < info.num)
                user.AddProp((PropsType)info.id, info.num - held, TrackGotSource.PassLevel);
        }
        HideBox(box);
    }

    public void ShowPurchasePromptBox(PurchasePromptBoxInfo info)
    {
        Show(typeof(PurchasePromptBox), info);
    }

    public void HidePurchasePromptBox(PurchasePromptBox box, PurchasePromptBoxInfo info)
    {
        HideBox(box);
        if (info != null && info.exitEvent != null)
            info.exitEvent(info.parameter);
    }

    /// <summary>
    /// The back key with nothing left to close.
    /// </summary>
    public void ShowQuitGameConfirmBox()
    {
        Show(typeof(GameQuitComfirmBox), null);
    }

    public void HideQuitGameConfirmBox(GameQuitComfirmBox box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowResourcesDownloadBox()
    {
        Show(typeof(ResourcesDownloadBox), null);
    }

    public void HideResourcesDownloadBox(ResourcesDownloadBox box)
    {
        HideBox(box);
    }

    public void ShowRoomCompeleteBox(string info)
    {
        Show(typeof(RoomCompeleteBox), info);
    }

    public void ShowSaleGiftBoxUI(DiamondPayItem payItem, string source)
    {
        Show(typeof(CoinSaleGiftBoxPop), payItem, source);
    }

    public void ShowSaleFeatureGiftBoxUI(DiamondPayItem payItem, string source)
    {
        Show(typeof(CoinSaleFeatureGiftBoxPop), payItem, source);
    }

    public void HideSaleGiftBoxUI(PopupPanel box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowSaveMoneyActivityBox(bool isAuto)
    {
        Show(typeof(SaveMoneyActivityBox), isAuto);
    }

    public void HideSaveMoneyActivityBox(SaveMoneyActivityBox box)
    {
        HideBox(box);
    }

    public void ShowSendMessageBox(SendMessageInfo info)
    {
        Show(typeof(SendMessageBox), info);
    }

    public void ShowTaskUpdateUI()
    {
        Show(typeof(TaskUpdateShow), null);
    }

    public void HideTaskUpdateUI(TaskUpdateShow box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowTimeSpeedUpBox(string taskId, PopupPanelWayType wayType = PopupPanelWayType.Normal, Action onClose = null)
    {
        Show(typeof(TimeSpeedUpBox), taskId, null, onClose);
    }

    public void HideTimeSpeedUpBox(TimeSpeedUpBox box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowUserSyncChooseBox(MTJSONObject serverJson)
    {
        Show(typeof(UserSyncChooseBox), serverJson);
    }
}
