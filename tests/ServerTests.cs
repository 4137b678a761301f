using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The jobs that start from the game server's answers, launched with the server stand-in (stubs/GameServer) as the
// Player's --server hands it the game's hosts, from a copy of its world file.
public class ServerTests : IDisposable
{
    readonly string _world = Path.Combine(Path.GetTempPath(), "program-world-" + Guid.NewGuid().ToString("N") + ".json");
    readonly GameServer _server;

    public ServerTests()
    {
        File.Copy(GameServer.DefaultWorldFile(GameHost.AssetsPath), _world);
        _server = new GameServer(_world);
        GameServer.Attach(_server, null);
    }

    public void Dispose()
    {
        UrlLoader.Handler = null;
        File.Delete(_world);
    }

    void EditWorld(Action<JsonObject> edit)
    {
        JsonObject world = JsonNode.Parse(File.ReadAllText(_world)).AsObject();
        edit(world);
        File.WriteAllText(_world, world.ToJsonString());
    }

    // The boxes the start opens (the server's mail, an event's panel) closed.
    static void CloseBoxes()
    {
        foreach (PopupPanel p in UnityEngine.Object.FindObjectsOfType<PopupPanel>())
            PopupPanelManager.Current.HideBox(p);
        EngineLoop.RunSeconds(1);
    }

    // Job: an event on the server's list is opened at the start; once the list no longer holds it, the next start
    // closes it.
    [Fact]
    public void AnEventOfferedByTheServerClosesWhenTakenOffItsList()
    {
        GameHost.Launch();
        Assert.Equal(ActivityStatus.Started, ActivityManager.Instance.GetActivityStatus(ActivityType.DailyEvent_FoodTruck_A));
        Assert.NotNull(IcecreamCar.instance);

        EngineLoop.Quit();
        EditWorld(w => w["events"].AsArray().RemoveAt(1));
        GameHost.Relaunch();

        Assert.Equal(ActivityStatus.Closed, ActivityManager.Instance.GetActivityStatus(ActivityType.DailyEvent_FoodTruck_A));
        Assert.Equal(ActivityStatus.Started, ActivityManager.Instance.GetActivityStatus(ActivityType.DailyEvent_Balloon));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job: the balloon event starts with the bots the server names, and its panel's ranking lists them.
    [Fact]
    public void TheBalloonEventStartsWithTheServersBotsInItsRanking()
    {
        GameHost.Launch();
        var c = ActivityManager.Instance.GetController<BalloonActivityController>(ActivityType.DailyEvent_Balloon);
        Assert.Equal(ActivityStatus.Started, c.GetActivityStatus());
        EngineLoop.RunSeconds(3);
        BalloonActivityMainUI ui = GameHost.Shown<BalloonActivityMainUI>();
        ui.ShowRankUI();
        EngineLoop.Run(30);

        string[] bots = JsonNode.Parse(File.ReadAllText(_world))["robots"].AsArray().Select(r => (string)r).ToArray();
        string[] ranked = ui.GetComponentsInChildren<BalloonActivityRankUIItem>().Select(i => i.userName.text).ToArray();
        Assert.Contains(ranked, bots.Contains);
    }

    // Job: the social panel's Connect waits only while its login runs; the panel lists the server's two friends; a visit opens the friend's map and Back returns to the
    // player's own.
    [Fact]
    public void TheSocialPanelListsTwoFriendsAndAVisitOpensAFriendsMap()
    {
        EditWorld(w => w["events"] = new JsonArray());
        GameHost.Launch();
        CloseBoxes();
        GameHost.Click("Social");
        EngineLoop.RunSeconds(1);
        GameHost.Click("MapUISocial/facebookItemConnect");
        EngineLoop.RunSeconds(1);
        Assert.False(FacebookHelper.Instance.IsLoggedIn);
        Assert.False(ConnectingServerCanvas.instance.gameObject.activeSelf); // the login ended, so its wait is over

        MapUISocialItem[] items = UnityEngine.Object.FindObjectsOfType<MapUISocialItem>().Where(i => i.gameObject.activeInHierarchy).ToArray();
        Assert.Equal(new[] { "Anna", "Ben" }, items.Select(i => i.fullName.text).OrderBy(n => n));
        GameHost.Click(items.First(i => i.fullName.text == "Anna").visitButton.gameObject);
        EngineLoop.RunSeconds(3);

        Assert.Equal(HopEnvStatus.Visit, HopEnvController.Current.Status);
        Assert.Equal("friend-anna", HopEnvController.Current.VisitId);
        Assert.NotSame(GameManager.Instance.User, MapManager.Current.User);
        GameHost.Click("MapUIVisit/Back");
        EngineLoop.RunSeconds(3);
        Assert.NotEqual(HopEnvStatus.Visit, HopEnvController.Current.Status);
        Assert.Same(GameManager.Instance.User, MapManager.Current.User);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job: on a friend's map, a skin style that the player (who has reached that area) lacks shows its marker once
    // the visit's panel is up; tapping it unlocks the style for the player.
    [Fact]
    public void ASkinFoundOnAVisitIsUnlockedForThePlayer()
    {
        EditWorld(w => w["events"] = new JsonArray());
        GameHost.Launch();
        CloseBoxes();
        UserModel user = GameManager.Instance.User;
        foreach (string task in new[] { "T_DoorwayRepairDoor", "T_DoorwayPlantFlowers", "T_EntranceCleanFloor", "T_EntranceCouch" })
            user.GetTaskInfo(task).SetStatus(TaskStatus.Finish, false);
        // Anna's couch shows a style found by visiting that the player has not unlocked (the player's couch group
        // draws its three at random when first asked).
        UnityEngine.Random.InitState(1);
        int style = new[] { 2, 3, 4 }.First(i => user.IsLockSkin("EntranceCouch", i));
        EditWorld(w => w["friends"][0]["map"]["skins"]["EntranceCouch"] = JsonNode.Parse("{\"currSkin\": " + style + ", \"ownSkins\": [" + style + "], \"unlockedSkins\": [" + style + "]}"));

        HopEnvController.Current.StartVisit("friend-anna");
        EngineLoop.RunSeconds(3);
        MapIndicatorObject marker = MapManager.Current.Indicators["EntranceCouch"];
        Assert.True(marker.transform.Find("Content/NoticeView").gameObject.activeInHierarchy);
        GameHost.Click(marker.gameObject);

        Assert.Contains(style, user.GetSkinStatus("EntranceCouch").UnlockSkins);
        Assert.False(MapManager.Current.User.IsNoticeSkin("EntranceCouch"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job: with a life missing (and no waiting overlay up), the lives box's Ask lists the friends, all selected; a row's
    // tap unselects its friend, and Send asks the selected ones on the server.
    [Fact]
    public void ALifeIsAskedOfTheFriends()
    {
        EditWorld(w => w["events"] = new JsonArray());
        GameHost.Launch();
        CloseBoxes();
        Assert.False(ConnectingServerCanvas.instance.gameObject.activeSelf); // no wait for the server going on
        UserModel user = GameManager.Instance.User;
        user.EnergyStatus.ReduceEnergy(1);
        PopupPanelManager.Current.ShowEnergyBox(new EnergyBoxInfo(null), PopupPanelWayType.Normal);
        GameHost.Shown<EnergyBox>();
        GameHost.Click("Countdown/Ask");

        SendMessageBox box = GameHost.Shown<SendMessageBox>();
        Assert.Equal(2, box.Infos.Count);
        GameHost.Click(box.GetComponentsInChildren<SendMessageItem>().Single(i => i.info.friendModel.Id == "friend-ben").gameObject);
        GameHost.Click(box.sendButton.gameObject);
        EngineLoop.RunSeconds(1);

        Assert.Equal(new[] { "friend-anna" }, _server.GiftsAsked[user.devId]);
        Assert.True(user.GetFriendModel("friend-anna").GiftAsked);
        Assert.False(user.GetFriendModel("friend-ben").GiftAsked);
        GameHost.Shown<EnergyBox>();
        Assert.Empty(EngineLoop.Exceptions);
    }

    // With no friends the Ask list opens empty, and its send button asks nobody.
    [Fact]
    public void WithNoFriendsTheAskListIsEmpty()
    {
        EditWorld(w => { w["events"] = new JsonArray(); w["friends"] = new JsonArray(); });
        GameHost.Launch();
        CloseBoxes();
        GameManager.Instance.User.EnergyStatus.ReduceEnergy(1);
        PopupPanelManager.Current.ShowEnergyBox(new EnergyBoxInfo(null), PopupPanelWayType.Normal);
        GameHost.Click("Countdown/Ask");

        SendMessageBox box = GameHost.Shown<SendMessageBox>();
        Assert.Empty(box.Infos);
        GameHost.Click(box.sendButton.gameObject);
        Assert.Empty(_server.GiftsAsked[GameManager.Instance.User.devId]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job: the tracker's events reach the server stand-in, which prints each: a level played and won logs its start
    // and its end with the result (the fourth value, 1 a win).
    [Fact]
    public void TheTrackersEventsOfAWonLevelArePrinted()
    {
        EditWorld(w => w["events"] = new JsonArray());
        GameHost.Launch();
        List<string> logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);

        EventTests.WinTheNextLevel();

        Assert.Contains(logs, l => l.StartsWith("[GameServer] track levelStart 1: "));
        string end = logs.Single(l => l.StartsWith("[GameServer] track levelEnd 1: "));
        Assert.Equal(((int)LevelResult.Win).ToString(), end.Substring(end.IndexOf(": ") + 2).Split(", ")[3]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job: with the wishing tree built, a start asks the server's tap count; a count risen since last seen flies the
    // tree's new ribbon in, and the seen count follows, so the next rise flies the next ribbon.
    [Fact]
    public void ARisenTapCountFliesTheTreesNewRibbonInAtStart()
    {
        EditWorld(w => w["events"] = new JsonArray());
        GameHost.Launch();
        foreach (string task in TaskConfig.Current.items.Keys.TakeWhile(t => t != "T_BedroomCleanWishtree").Append("T_BedroomCleanWishtree"))
            GameManager.Instance.User.GetTaskInfo(task).SetStatus(TaskStatus.Finish, false);
        EngineLoop.Quit();

        foreach (int taps in new[] { 12, 16 }) // 2 taps a ribbon: the 6th, then the 8th flies in
        {
            EditWorld(w => w["wishingTreeTaps"] = taps);
            GameHost.Relaunch();
            EngineLoop.RunSeconds(1);
            Assert.Equal("Ribbon" + taps / 2, MapWishingTree.instance.CurTree.ribbonNeadToShow.name);
            Assert.True(MapWishingTree.instance.CurTree.ribbonNeadToShow.activeSelf);
            Assert.Equal(taps, GameManager.Instance.User.LastWishingTreeTapsCount);
            Assert.Empty(EngineLoop.Exceptions);
            EngineLoop.Quit();
        }
    }

    // Job 30: a text written in the feedback box (Settings, Rate, dislike) is uploaded to the server, and the box's
    // hide ends with the thanks alert.
    [Fact]
    public void AFeedbackTextIsUploaded()
    {
        EditWorld(w => w["events"] = new JsonArray());
        GameHost.Launch();
        CloseBoxes();
        GameHost.Click("Settings");
        GameHost.Click("Rate");
        GameHost.Click("DisLike");
        EngineLoop.RunSeconds(1);
        GameHost.Shown<RatingGameFeedbackBox>()._input.text = "The tiles are too small";
        GameHost.Click("RatingGameFeedbackBox/OK");
        EngineLoop.RunSeconds(1);

        Assert.Equal(new[] { "The tiles are too small" }, _server.Feedback);
        GameHost.Gone<RatingGameFeedbackBox>();
        Assert.Equal("Thank you for your feedback!", HostInput.Find("Alert/_content").GetComponent<Text>().text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job: a server mail shows its own text; Claim has the server accept it and pays it once: after a restart the
    // mail list no longer brings it.
    [Fact]
    public void AServerMailShowsItsTextAndIsPaidOnce()
    {
        EditWorld(w => w["events"] = new JsonArray());
        GameHost.Launch();
        int cash = GameManager.Instance.User.Cash;
        MailManager.current.SetActiveItem("welcome-1");
        GameHost.Click("MailBox");
        MailBoxUI box = GameHost.Shown<MailBoxUI>();
        Assert.Equal((string)JsonNode.Parse(File.ReadAllText(_world))["mails"][0]["content"], box.transform.Find("_content").GetComponent<Text>().text);
        GameHost.Click(box.transform.Find("Claim").gameObject);
        Assert.Equal(cash + 20, GameManager.Instance.User.Cash);
        Assert.Null(MailManager.current.GetMailData("welcome-1"));

        EngineLoop.Quit();
        GameHost.Relaunch();
        Assert.Null(MailManager.current.GetMailData("welcome-1"));
        Assert.Equal(cash + 20, GameManager.Instance.User.Cash);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job: a save that finds another copy of the player on the server brings the sync choice once the mail box is
    // closed; Local keeps this device's data and uploads it after the copy. With the server asking a newer app, a
    // save brings the version-low alert, whose close leads to the store.
    [Fact]
    public void ASaveBringsTheSyncChoiceAndTheVersionLowAlert()
    {
        EditWorld(w => { w["events"] = new JsonArray(); w["user"] = JsonNode.Parse("{\"syncNum\": 4, \"cash\": 900}"); });
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        GameHost.Click("MailBox");
        GameHost.Click("MailBoxUI/Claim");
        int cash = user.Cash;
        GameHost.Click("MailBoxUI/Close");
        GameHost.Shown<UserSyncChooseBox>();
        GameHost.Click("UserSyncChooseBox/Local");
        GameHost.Gone<UserSyncChooseBox>();
        Assert.Equal(5, user.SyncNum);
        Assert.Equal(cash, user.Cash);

        EditWorld(w => w["minVersion"] = 2);
        string opened = null;
        Application.logMessageReceived += (message, stack, type) => { if (message.StartsWith("OpenURL: ")) opened = message; };
        GameHost.Click("MailBox");
        GameHost.Click("MailBoxUI/Claim");
        GameHost.Click("MailBoxUI/Close");
        Assert.Equal(LangConfig.Current.GetLangByKey("notice.sync.disable"), GameHost.Shown<Alert>().transform.Find("_content").GetComponent<Text>().text);
        GameHost.Click("Alert/Close");
        Assert.Equal("OpenURL: market://details?id=" + Application.identifier, opened);
        Assert.Equal(5, user.SyncNum);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job: choosing the server's copy in the sync choice lays it over the player, tracks the choice, and is kept: the
    // next save follows the copy and asks nothing.
    [Fact]
    public void TheServersCopyChosenInTheSyncChoiceReplacesThePlayersData()
    {
        EditWorld(w => { w["events"] = new JsonArray(); w["user"] = JsonNode.Parse("{\"syncNum\": 4, \"cash\": 900}"); });
        GameHost.Launch();
        List<string> logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        GameHost.Click("MailBox");
        GameHost.Click("MailBoxUI/Claim");
        GameHost.Click("MailBoxUI/Close");
        GameHost.Click("UserSyncChooseBox/Server");
        GameHost.Gone<UserSyncChooseBox>();
        EngineLoop.RunSeconds(1);

        Assert.StartsWith("[GameServer] track syncChoose 1: 1, ", logs.Single(l => l.Contains("track syncChoose")));
        Assert.Equal(900, GameManager.Instance.User.Cash);
        Assert.Equal(5, GameManager.Instance.User.SyncNum);
        EngineLoop.Quit();
        GameHost.Relaunch();
        Assert.Equal(900, GameManager.Instance.User.Cash);
        GameHost.Click("MailBox");
        GameHost.Click("MailBoxUI/Claim");
        GameHost.Click("MailBoxUI/Close");
        EngineLoop.RunSeconds(1);
        GameHost.Gone<UserSyncChooseBox>();
        Assert.Equal(6, GameManager.Instance.User.SyncNum);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
