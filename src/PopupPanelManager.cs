using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

public class PopupPanelManager : MonoBehaviour
{
    public static PopupPanelManager Current { get; private set; }

    private const string AlertUrl = "Popup/Alert";

    private readonly List<PopupPanel> _panels = new List<PopupPanel>();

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

    public ShowStartBoxReason GetShowStartBoxReason()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Drops every box still shown, as on a scene change.
    /// </summary>
    public void Reset()
    {
        foreach (PopupPanel panel in _panels.ToArray())
        {
            if (panel != null)
                Destroy(panel.gameObject);
        }
        _panels.Clear();
    }

    public void ShowBox(PopupPanelAnimInfo animInfo)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(animInfo.url), transform);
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
        panel.ShowPopupPanel(animInfo);
    }

    public void ShowAlert(PopupPanelType type, AlertInfo info, AlertType alertType)
    {
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(Alert);
        animInfo.url = AlertUrl;
        animInfo.data = info;
        ShowBox(animInfo);
    }

    /// <summary>
    /// Hides a shown box (it is destroyed once hidden).
    /// </summary>
    public void HideBox(PopupPanel box)
    {
        if (box != null)
            box.Hide();
    }

    public void OnPanelDestroyed(PopupPanel panel)
    {
        _panels.Remove(panel);
    }

    public void ShowConfirmBox(ConfirmBoxInfo info)
    {
        throw new NotImplementedException();
    }

    public void ShowStartBox(int level, PopupPanelWayType wayType, ShowStartBoxReason reason, Action onClose = null)
    {
        throw new NotImplementedException();
    }

    public void HideAddStarBox(AddStarBox box, PopupPanelCloseType closeType)
    {
        throw new NotImplementedException();
    }

    public void HideBalloomPromptAddFive(BalloonCollectPromptAddFive box)
    {
        throw new NotImplementedException();
    }

    public void ShowBalloonActivityMainUI(bool isAuto)
    {
        throw new NotImplementedException();
    }

    public void HideBalloonActivityMainUI(BalloonActivityMainUI box)
    {
        throw new NotImplementedException();
    }

    public void ShowCharacterInfoBox(CharacterInfoBoxData data)
    {
        throw new NotImplementedException();
    }

    public void HideCharacterInfoBox(CharacterInfoPanel box)
    {
        throw new NotImplementedException();
    }

    public void ShowCheatBox()
    {
        throw new NotImplementedException();
    }

    public void HideCheatBox(CheatPanel box)
    {
        throw new NotImplementedException();
    }

    public void HideCongratulationTip(CongratulationTip box)
    {
        throw new NotImplementedException();
    }

    public void ShowDailyBonus()
    {
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(HopUIDailyBonus);
        animInfo.url = "Popup/HopUIDailyBonus";
        animInfo.data = null;
        ShowBox(animInfo);
    }

    public void HideDailyBonus(HopUIDailyBonus box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowDiamondShopBox(DiamondShopBoxInfo info)
    {
        throw new NotImplementedException();
    }

    public void HideDiamondShopBox(DiamondShopBox box)
    {
        throw new NotImplementedException();
    }

    public void ShowEasterDayActivityMainUI(bool isAuto)
    {
        throw new NotImplementedException();
    }

    public void HideEasterDayActivityMainUI(EasterDayActivityMainUI box)
    {
        throw new NotImplementedException();
    }

    public void ShowEasterDayMapEnegyUI()
    {
        throw new NotImplementedException();
    }

    public void HideEasterDayMapEnegyUI(EasterDayActivityMapEnegyUI box)
    {
        throw new NotImplementedException();
    }

    public void ShowEnergyBox(EnergyBoxInfo info, PopupPanelWayType wayType)
    {
        throw new NotImplementedException();
    }

    public void HideEnergyBox(EnergyBox box, PopupPanelWayType wayType, PopupPanelCloseType closeType, string gotoType = null)
    {
        throw new NotImplementedException();
    }

    public void ShowEvaluationBox()
    {
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(EvaluationBox);
        animInfo.url = "Popup/EvaluationBox";
        animInfo.data = null;
        ShowBox(animInfo);
    }

    public void HideEvaluationBox(EvaluationBox box)
    {
        HideBox(box);
    }

    public void ShowRatingTransistionPopup()
    {
        throw new NotImplementedException();
    }

    public void HideRatingGameFeedbackBox(RatingGameFeedbackBox box)
    {
        throw new NotImplementedException();
    }

    public void ShowFB1stLoginAwardBox()
    {
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(FacebookConnectedBox);
        animInfo.url = "Popup/FacebookConnectedBox";
        animInfo.data = null;
        ShowBox(animInfo);
    }

    public void HideFacebookConnectedBox(FacebookConnectedBox box)
    {
        HideBox(box);
    }

    public void ShowFoodTruckActivityMainUI(bool? isAuto = null)
    {
        throw new NotImplementedException();
    }

    public void HideFoodTruckActivityMainUI(FoodTruckActivityMainUI box)
    {
        throw new NotImplementedException();
    }

    public void ShowInputNameBox(string key)
    {
        throw new NotImplementedException();
    }

    public void ShowLanguageSettingBox()
    {
        throw new NotImplementedException();
    }

    public void HideSettingBox(SettingBox box, PopupPanelCloseType closeType)
    {
        throw new NotImplementedException();
    }

    public void ShowNetworkDisconnectivityBox()
    {
        throw new NotImplementedException();
    }

    public void HideNetworkDisconnectivityBox(NetworkDisconnectivityBox box)
    {
        throw new NotImplementedException();
    }

    public void ShowNoVideoAdsBox()
    {
        throw new NotImplementedException();
    }

    public void ShowNotEnoughStorageBox()
    {
        throw new NotImplementedException();
    }

    public void HideNotEnoughStorageBox(NotEnoughStorageBox box)
    {
        throw new NotImplementedException();
    }

    public void HideNotiPromptBox(NoticeBox box, NoticeBoxInfo info, PopupPanelCloseType closeType)
    {
        throw new NotImplementedException();
    }

    public void ShowOpenGiftView(OpenGiftView.Data data)
    {
        throw new NotImplementedException();
    }

    public void ShowPropBuyBox(PropBuyInfo info, PopupPanelWayType wayType)
    {
        throw new NotImplementedException();
    }

    public void HidePropBuyBox(PropBuyBox box, PropBuyInfo info, PopupPanelWayType wayType, PopupPanelCloseType closeType)
    {
        throw new NotImplementedException();
    }

    public void ShowMorePropBuyBox(PropBuyInfo info, PopupPanelWayType wayType)
    {
        throw new NotImplementedException();
    }

    public void ShowPropClaimBox(PropClaimInfo info, PopupPanelWayType wayType)
    {
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(PropClaimBox);
        animInfo.url = "Popup/PropClaimBox";
        animInfo.data = info;
        ShowBox(animInfo);
    }

    public void HidePropClaimBox(PropClaimBox box, PropClaimInfo info, PopupPanelWayType wayType, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowPurchasePromptBox(PurchasePromptBoxInfo info)
    {
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(PurchasePromptBox);
        animInfo.url = "Popup/PurchasePromptBox";
        animInfo.data = info;
        ShowBox(animInfo);
    }

    public void HidePurchasePromptBox(PurchasePromptBox box, PurchasePromptBoxInfo info)
    {
        HideBox(box);
    }

    public void HideQuitGameConfirmBox(GameQuitComfirmBox box, PopupPanelCloseType closeType)
    {
        throw new NotImplementedException();
    }

    public void ShowResourcesDownloadBox()
    {
        throw new NotImplementedException();
    }

    public void HideResourcesDownloadBox(ResourcesDownloadBox box)
    {
        throw new NotImplementedException();
    }

    public void ShowRoomCompeleteBox(string info)
    {
        throw new NotImplementedException();
    }

    public void ShowSaleGiftBoxUI(DiamondPayItem payItem, string source)
    {
        throw new NotImplementedException();
    }

    public void ShowSaleFeatureGiftBoxUI(DiamondPayItem payItem, string source)
    {
        throw new NotImplementedException();
    }

    public void HideSaleGiftBoxUI(PopupPanel box, PopupPanelCloseType closeType)
    {
        throw new NotImplementedException();
    }

    public void ShowSaveMoneyActivityBox(bool isAuto)
    {
        throw new NotImplementedException();
    }

    public void HideSaveMoneyActivityBox(SaveMoneyActivityBox box)
    {
        throw new NotImplementedException();
    }

    public void ShowSendMessageBox(SendMessageInfo info)
    {
        throw new NotImplementedException();
    }

    public void ShowTaskUpdateUI()
    {
        PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
        animInfo.popupPanelType = typeof(TaskUpdateShow);
        animInfo.url = "Popup/TaskUpdateShow";
        animInfo.data = null;
        ShowBox(animInfo);
    }

    public void HideTaskUpdateUI(TaskUpdateShow box, PopupPanelCloseType closeType)
    {
        HideBox(box);
    }

    public void ShowTimeSpeedUpBox(string taskId, PopupPanelWayType wayType = PopupPanelWayType.Normal, Action onClose = null)
    {
        throw new NotImplementedException();
    }

    public void HideTimeSpeedUpBox(TimeSpeedUpBox box, PopupPanelCloseType closeType)
    {
        throw new NotImplementedException();
    }

    public void ShowUserSyncChooseBox(MTJSONObject serverJson)
    {
        throw new NotImplementedException();
    }
}
