using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The boxes of the map: the generic ones, the shop, lives, gifts, mail, settings and rating.
public class BoxTests
{
    // The back key, pressed for a frame.
    public static void Back()
    {
        HostInput.Key(KeyCode.Escape, true);
        EngineLoop.Step();
        HostInput.Key(KeyCode.Escape, false);
    }

    // Job 4: offline, the connectivity check shows the disconnect box; a close-only alert shows once and its Close
    // runs its callback; the back
    // key closes the top box, and on the bare map shows the quit box, which the back key (Continue) closes.
    [Fact]
    public void OfflineTheNetworkBoxShowsAndAlertAndQuitBoxesClose()
    {
        GameHost.Launch();

        Assert.False(QuabeRex.Singleton<NetworkStatus>.Instance.IsConnectivityWithFailedNotice());
        GameHost.Shown<NetworkDisconnectivityBox>();
        PopupPanelManager.Current.ShowSettingBox();
        Back();
        GameHost.Gone<SettingBox>();
        GameHost.Shown<NetworkDisconnectivityBox>();
        Back();
        GameHost.Gone<NetworkDisconnectivityBox>();
        Assert.Null(Object.FindObjectOfType<GameQuitComfirmBox>());
        bool closed = false;
        AlertInfo info = new AlertInfo();
        info.content = "hello";
        info.onClose = () => closed = true;
        PopupPanelManager.Current.ShowAlert(PopupPanelType.Alert_UserId, info, AlertType.Close);
        PopupPanelManager.Current.ShowAlert(PopupPanelType.Alert_UserId, info, AlertType.Close);
        Alert alert = GameHost.Shown<Alert>();
        Assert.Single(Object.FindObjectsOfType<Alert>());
        Assert.Equal("hello", alert.GetComponentInChildren<Text>().text);
        Assert.Null(HostInput.Find("Alert/OK"));
        Assert.Null(HostInput.Find("Alert/Cancel"));
        GameHost.Click("Alert/Close");
        GameHost.Gone<Alert>();
        Assert.True(closed);
        Back();
        GameHost.Shown<GameQuitComfirmBox>();
        Back();
        GameHost.Gone<GameQuitComfirmBox>();
        Back();
        GameHost.Click("GameQuitComfirmBox/Continue");
        GameHost.Gone<GameQuitComfirmBox>();
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 15: the shop shows each coin pack at its price (the store's product list never comes, so the price
    // configured for it); a pack bought goes to the billing check, which answers unpaid: the prompt shows the
    // failure and no coins are granted.
    [Fact]
    public void TheShopShowsThePacksPricesAndABoughtPackGrantsNothingWhenBillingAnswersUnpaid()
    {
        GameHost.Launch();
        int cash = GameManager.Instance.User.Cash;

        GameHost.Click("Shop");
        DiamondShopBox shop = GameHost.Shown<DiamondShopBox>();
        Assert.Equal(new[] { "0.99 USD", "4.99 USD", "9.99 USD", "19.99 USD", "49.99 USD" },
            shop.items.Where(i => i.gameObject.activeSelf).Select(i => i.price.text));
        GameHost.Click(shop.items[0].transform.Find("Buy").gameObject);
        EngineLoop.RunSeconds(3);

        Assert.True(GameHost.Shown<PurchasePromptBox>().failedView.activeSelf);
        Assert.Equal(cash, GameManager.Instance.User.Cash);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 15, the billing check: a purchase that the store answers paid waits for the game's billing server; offline
    // it ends in the server-error prompt with nothing granted; a server answering paid (a file on this machine) grants
    // the pack's coins.
    [Fact]
    public void APaidCoinPackIsGrantedOnlyWhenTheBillingServerConfirmsIt()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        int cash = user.Cash;

        GameHost.Click("Shop");
        StoreBillingPlatform.AnswerNextPurchasePaid(new Dictionary<string, string> { { "channel", "GooglePlay" }, { "purchaseToken", "token-1" } });
        GameHost.Shown<DiamondShopBox>().items[0].OnBuy();
        EngineLoop.RunSeconds(35);
        Assert.Equal("serverError", GameHost.Shown<PurchasePromptBox>().failedTitle.langKeyTail);
        Assert.Equal(cash, user.Cash);
        GameHost.Shown<PurchasePromptBox>().OnContinue();
        EngineLoop.RunSeconds(3);
        Assert.False(user.HasPurchased());

        string answer = Path.Combine(Application.persistentDataPath, "billing.json");
        File.WriteAllText(answer, "{\"code\":0}");
        PurchaseBillingHelper.Instance.baseUrl = "file://" + answer;
        GameHost.Click("Shop");
        StoreBillingPlatform.AnswerNextPurchasePaid(new Dictionary<string, string> { { "channel", "GooglePlay" }, { "purchaseToken", "token-2" } });
        GameHost.Shown<DiamondShopBox>().items[0].OnBuy();
        EngineLoop.Run(5);

        Assert.True(GameHost.Shown<PurchasePromptBox>().succView.activeSelf);
        Assert.Equal(cash + 100, user.Cash);
        Assert.True(user.HasPurchased());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 16: the sale gift box shows its pay item, titled with its pack's name, at its pack's configured price; buying
    // it goes to the billing check, which answers unpaid: the box closes and the prompt shows the failure's texts.
    [Fact]
    public void TheSaleGiftBoxClosesOnAnUnpaidPurchase()
    {
        GameHost.Launch();
        int cash = GameManager.Instance.User.Cash;

        PopupPanelManager.Current.ShowSaleGiftBoxUI(DiamondPayConfig.Current.diamondPayItems[0], "ClickBtn");
        CoinSaleGiftBoxPop box = GameHost.Shown<CoinSaleGiftBoxPop>();
        Assert.Equal("ClickBtn", box.sourse);
        EngineLoop.Step();
        Assert.Equal("Small Coin Pack", box.Title.text.text);
        Assert.Equal((IAPConfig.Current.GetIAPItemByID(DiamondPayConfig.Current.diamondPayItems[0].iapId).defaultPrice / 100).ToString("0.00") + " USD", box.Price1.text);
        box.Purchase();
        EngineLoop.RunSeconds(3);

        GameHost.Gone<CoinSaleGiftBoxPop>();
        PurchasePromptBox prompt = GameHost.Shown<PurchasePromptBox>();
        Assert.True(prompt.failedView.activeSelf);
        Assert.Equal(new[] { "Purchase failed", "The purchase was not completed.", "OK" }, new[] { prompt.failedTitle, prompt.failedDes, prompt.failedButton }.Select(t => t.text.text));
        Assert.Equal(cash, GameManager.Instance.User.Cash);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Jobs 17 and 19: with a life spent the lives box counts down and its video button is hidden (no ad is
    // cached); buying with too few coins goes to the shop, whose close brings the lives box back.
    [Fact]
    public void BuyingLivesWithTooFewCoinsGoesToTheShopAndBack()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        user.EnergyStatus.ReduceEnergy(1);
        user.ReduceCash(user.Cash, UseCashSourceType.EnergyBuy, "-1");

        PopupPanelManager.Current.ShowEnergyBox(new EnergyBoxInfo(null), PopupPanelWayType.Normal);
        EnergyBox energy = GameHost.Shown<EnergyBox>();
        Assert.True(energy.countdownView.activeSelf);
        Assert.False(energy.GetComponentsInChildren<AdsButtonEnergy>(true).Single().gameObject.activeSelf);
        energy.OnBuy();
        GameHost.Gone<EnergyBox>();
        GameHost.Shown<DiamondShopBox>().ClickClose();
        GameHost.Gone<DiamondShopBox>();

        GameHost.Shown<EnergyBox>();
        Assert.Equal(CommonConfig.energyMax - 1, user.EnergyStatus.Energy);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 19: with no life left and too few coins to buy them, the player asks friends from the lives box; closing
    // the friends box brings the lives box back, one of it, which then closes.
    [Fact]
    public void AskingFriendsForLivesAndClosingComesBackToOneLivesBox()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        user.EnergyStatus.ReduceEnergy(CommonConfig.energyMax);
        user.ReduceCash(user.Cash, UseCashSourceType.EnergyBuy, "-1");

        GameHost.Click("Play");
        GameHost.Click("LevelStart/Play");
        GameHost.Shown<EnergyBox>();
        GameHost.Click("Countdown/Ask");
        GameHost.Click("SendMessageBox/Close");
        GameHost.Gone<SendMessageBox>();

        Assert.Single(Object.FindObjectsOfType<EnergyBox>());
        GameHost.Click(GameHost.Shown<EnergyBox>().transform.Find("Close").gameObject);
        GameHost.Gone<EnergyBox>();
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Jobs 8 and 17, the ad buttons: the out-of-moves offer and the level reward each hold theirs, which their own
    // check hides while no ad is ready (as here), so the player is offered no ad.
    [Fact]
    public void TheOutOfMovesOfferAndTheLevelRewardHideTheirAdButtonsWithNoAdReady()
    {
        GameHost.Launch();
        GameHost.Click("Play");
        GameHost.Click("LevelStart/Play");
        Assert.True(EngineLoop.RunUntil(() => LevelController.Current != null && LevelController.Current.PlayStep == LevelPlayStep.Playing, 600));
        LevelController lc = LevelController.Current;
        List<CellModel> guided = QuabeRex.Singleton<TutorManager>.Instance.CtrlList;
        lc.level.moves = 1;
        lc.TrySwap(guided[0], guided[1]);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<AddFiveStep>() != null, 900));
        AdsButton offerAd = GameHost.Shown<AddFiveStep>().GetComponentsInChildren<AdsButtonColdDownAdd5>(true).Single();
        Assert.NotNull(offerAd);
        Assert.False(offerAd.gameObject.activeSelf);
        GameHost.Click("buyButton");

        foreach (TargetModel target in lc.level.targets)
            target.SetCheatWin();
        SwapablePair pair = Engine.Instance.GetAllSwapablePairs(lc.level.currentGrid.activeRange).First();
        lc.TrySwap(pair.activeCell, pair.passiveCell);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UILevelReward>() != null, 1500));
        AdsButton rewardAd = GameHost.Shown<UILevelReward>().GetComponentsInChildren<AdsButtonColdDownDoubleLevelWinCoins>(true).Single();
        Assert.NotNull(rewardAd);
        Assert.False(rewardAd.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 18: a day after the install, a player at the enable level finds the daily bonus button on the map (the
    // order action slides it in); its box's Claim grants day 1's 20 coins, which land on the counter once the gift
    // view has opened; the box closes, the button slides out, and another start the same day doesn't show it.
    [Fact]
    public void TheDailyBonusClaimedFromTheMapButtonGrantsTheDaysCoinsOncePerDay()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        Assert.Equal(MapButtonEntry.State.None, HopUIDailyBonusEntry.Instance.state);
        user.InstallTime -= CommonConfig.dailyBonusTimeFirstDayMinutes * 60 + 60;
        user.LevelStatus.Reset(CommonConfig.dailyBonuesEnableLevel);
        EngineLoop.Quit();

        GameHost.Relaunch();
        user = GameManager.Instance.User;
        int cash = user.Cash;
        Assert.Equal(MapButtonEntry.State.Stay, HopUIDailyBonusEntry.Instance.state);
        GameHost.Click("DailyBonus/Content");
        GameHost.Shown<HopUIDailyBonus>();
        GameHost.Click("Claim");
        GameHost.Gone<HopUIDailyBonus>();
        GameHost.Shown<OpenGiftView>();
        Assert.Equal(cash + 20, user.Cash);
        Assert.Equal(2, user.dailybonus.dayIndex);
        Assert.Equal(cash.ToString(), HostInput.Find("goldPropertyView/text").GetComponent<Text>().text);
        EngineLoop.RunSeconds(2);
        Assert.Null(Object.FindObjectOfType<OpenGiftView>());
        Assert.Equal((cash + 20).ToString(), HostInput.Find("goldPropertyView/text").GetComponent<Text>().text);
        Assert.Equal(MapButtonEntry.State.Hide, HopUIDailyBonusEntry.Instance.state);
        EngineLoop.Quit();

        GameHost.Relaunch();

        Assert.Equal(MapButtonEntry.State.None, HopUIDailyBonusEntry.Instance.state);
        Assert.Equal(cash + 20, GameManager.Instance.User.Cash);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 27: a first start gives the version-update mail; the map's mail button opens the mail box as a box over the
    // dimming overlay, the active mail (the balloon's) first with its text; Claim grants its 50 coins once, removes
    // it and shows the next mail's text.
    [Fact]
    public void TheMailBoxShowsEachMailsTextAndClaimGrantsItsAttachment()
    {
        GameHost.Launch();
        Assert.NotNull(MailManager.current.GetMailData(CommonConfig.GameVersion));
        MailManager.CheatMail("Localmail_Balloon");
        MailManager.current.SetActiveItem("Localmail_Balloon");
        int cash = GameManager.Instance.User.Cash;

        GameHost.Click("MailBox");
        MailBoxUI box = GameHost.Shown<MailBoxUI>();
        Assert.True(UIBoxOverlay.HasBox());
        Text content = box.transform.Find("_content").GetComponent<Text>();
        Assert.Equal(LangConfig.Current.GetLangByKey("mail.balloon.content"), content.text);
        GameHost.Click(box.transform.Find("Claim").gameObject);
        Assert.Equal(cash + 50, GameManager.Instance.User.Cash);
        Assert.Null(MailManager.current.GetMailData("Localmail_Balloon"));
        Assert.Equal(LangConfig.Current.GetLangByKey("mail.update.content"), content.text);
        GameHost.Click(box.transform.Find("Claim").gameObject);
        GameHost.Click(box.transform.Find("Claim").gameObject);
        Assert.Equal(cash + 100, GameManager.Instance.User.Cash);
        Assert.Equal(0, MailManager.current.MailCount);
        Assert.Equal("", content.text);
        GameHost.Click(box.transform.Find("Close").gameObject);

        GameHost.Gone<MailBoxUI>();
        Assert.False(UIBoxOverlay.HasBox());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 28: the map's settings button opens the settings box with the user's sound settings; the back key
    // closes it.
    [Fact]
    public void TheSettingsButtonShowsTheSoundSettingsAndTheBackKeyClosesTheBox()
    {
        GameHost.Launch();
        GameManager.Instance.User.MusicEnabled = false;

        GameHost.Click("Settings");
        SettingBox box = GameHost.Shown<SettingBox>();
        Assert.False(box.musicToggle.isOn);
        Assert.True(box.soundToggle.isOn);
        Assert.True(UIBoxOverlay.HasBox());
        Assert.True(EscapeTraverse.CanEscape());

        GameHost.Gone<SettingBox>();
        Assert.Empty(EngineLoop.Exceptions);
    }
}
