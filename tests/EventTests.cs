using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The timed events (activities): their framework, the Easter eggs, the food truck, the piggy bank and the balloons.
public class EventTests
{
    // A first session makes the player and quits; the activities it stored (activity_conf.db: the server is out
    // of reach) come back on the next start, which then reaches the map with the map's popups closed.
    static void StartWith(params string[] types)
    {
        GameHost.Launch();
        EngineLoop.Quit();
        long now = TimeUtil.GetUTCTimestamp(true);
        MTJSONObject list = MTJSONObject.CreateList();
        int id = 100;
        foreach (string type in types)
        {
            MTJSONObject a = MTJSONObject.CreateDict();
            a.Add("activityID", id++);
            a.Add("type", type);
            a.Add("startAt", now - 3600);
            a.Add("endAt", now + 86400);
            a.Add("duration", -1);
            list.Add(a);
        }
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "activity_conf.db"), list.ToString());
        GameHost.Restart();
        GameHost.FromTheLauncherToTheMap();
        EngineLoop.RunSeconds(2);
        if (MailBoxUI.current != null)
            MailBoxUI.current.OnClose();
        foreach (PopupPanel p in Object.FindObjectsOfType<PopupPanel>())
            PopupPanelManager.Current.HideBox(p);
        EngineLoop.RunSeconds(1);
    }

    static bool BackOnTheMap()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapScene" && GameManager.Instance.CurrSceneType == SceneType.MapScene;
    }

    // The next level, from the map's play button, won: its targets are set complete before one swap (the guided one
    // where the level guides it); the reward is tapped through back to the map (on the food truck's gifts, once they
    // lie over it), whose boxes are closed. Returns the coins won.
    internal static int WinTheNextLevel()
    {
        GameHost.Click("Play");
        GameHost.Click("LevelStart/Play");
        Assert.True(EngineLoop.RunUntil(() => LevelController.Current != null && LevelController.Current.PlayStep == LevelPlayStep.Playing
            && !LoadingTips.Instance.gameObject.activeSelf, 600));
        LevelController lc = LevelController.Current;
        foreach (TargetModel target in lc.level.targets)
            target.SetCheatWin();
        List<CellModel> guided = Singleton<TutorManager>.Instance.CtrlList;
        SwapablePair pair = Engine.Instance.GetAllSwapablePairs(lc.level.currentGrid.activeRange).First();
        Assert.True(guided.Count == 2 ? lc.TrySwap(guided[0], guided[1]) : lc.TrySwap(pair.activeCell, pair.passiveCell));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UILevelReward>() != null, 1500));
        int coins = LevelTopBar.Current.CoinReward;
        for (int i = 0; i < 300 && !BackOnTheMap(); i++)
        {
            UILevelReward reward = Object.FindObjectOfType<UILevelReward>();
            FoodTruckActivityLvRewardUI gifts = Object.FindObjectOfType<FoodTruckActivityLvRewardUI>();
            if (gifts != null)
                GameHost.Click(gifts.gameObject);
            else if (reward != null)
                GameHost.Click(reward.gameObject);
            EngineLoop.RunSeconds(1);
        }
        Assert.True(BackOnTheMap());
        EngineLoop.RunSeconds(2);
        foreach (PopupPanel p in Object.FindObjectsOfType<PopupPanel>())
            PopupPanelManager.Current.HideBox(p);
        EngineLoop.RunSeconds(1);
        return coins;
    }

    static void PlayOpensTheNextLevelsStartBox(System.Action play)
    {
        play();
        EngineLoop.Run(30);
        GameHost.Shown<LevelStart>();
        Assert.Equal(GameManager.Instance.User.CurrMaxLevel + 1, LevelStart.LevelId);
    }

    // Job 20: stored activities come back at the start, start on entering the map, count down, and close when
    // the server's list no longer holds them.
    [Fact]
    public void StoredActivitiesStartOnTheMapCountDownAndCloseWhenNoLongerListed()
    {
        StartWith("DailyEvent_FoodTruck_A", "DailyEvent_SaveMoney", "SomethingElse");
        ActivityManager m = ActivityManager.Instance;
        Assert.Equal(ActivityStatus.Started, m.GetActivityStatus(ActivityType.DailyEvent_FoodTruck_A));
        Assert.Equal(ActivityStatus.Started, m.GetActivityStatus(ActivityType.DailyEvent_SaveMoney));
        double left = m.GetController(ActivityType.DailyEvent_SaveMoney).GetUserModel().timeLeft;
        Assert.True(left > 80000);

        EngineLoop.RunSeconds(3);
        Assert.True(m.GetController(ActivityType.DailyEvent_SaveMoney).GetUserModel().timeLeft <= left - 2);
        m.OnResponseActivityList(new List<MTJSONObject>());
        EngineLoop.Run(30);

        Assert.Equal(ActivityStatus.Closed, m.GetActivityStatus(ActivityType.DailyEvent_SaveMoney));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 21: a won level adds an egg (0/5 to 1/5 on the entry), as eggs tapped on the map do; the fifth gives unlimited
    // lives, which its box's heart brings to the counter; the entry opens the event's panel, whose play button opens the next level's start box.
    [Fact]
    public void EggsFromWonLevelsAndTheMapFillTheSetOfFiveWhichGivesUnlimitedLives()
    {
        StartWith("EasterDay");
        Assert.NotNull(MapEggManager.instance);
        var model = ActivityManager.Instance.GetController(ActivityType.EasterDay).GetUserModel<EasterDayActivityUserModel>();
        Assert.Equal(0, model.eggsCount);

        WinTheNextLevel();
        Assert.Equal(1, model.eggsCount);
        Assert.Equal("<color=#009933>1</color>/5", HostInput.Find("Easter/Content/EggCounter/text").GetComponent<Text>().text);
        foreach (PopupPanel p in Object.FindObjectsOfType<PopupPanel>())
            PopupPanelManager.Current.HideBox(p);
        EngineLoop.RunSeconds(1);
        Transform eggs = MapEggManager.instance.transform;
        for (int i = 0; i < 4; i++)
            GameHost.Click(eggs.GetChild(i).gameObject); // a tap on the map, which finds the egg by the camera's ray
        EngineLoop.RunSeconds(4);
        Assert.Equal(0, model.eggsCount);
        Assert.False(eggs.GetChild(0).gameObject.activeSelf);
        GameHost.Click("UIBoxOverlay"); // a tap on the box's overlay sends its heart to the lives counter
        EngineLoop.RunSeconds(3);
        GameHost.Gone<EasterDayActivityMapEnegyUI>();
        Assert.True(GameManager.Instance.User.EnergyStatus.IsUnLimitEnergy);
        Assert.Equal(UserInfo.FormatUnlimitedTime(GameManager.Instance.User.EnergyStatus.UnLimitEnergyRemainTime),
            UserInfo.Current.energyPropertyView.heartCoolDown.text);
        GameHost.Click("Easter/Content");
        PlayOpensTheNextLevelsStartBox(GameHost.Shown<EasterDayActivityMainUI>().PlayLevel);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 22: the food truck stands on the map; a level won adds a food, and the second food, the first gift tier,
    // shows its gifts over the win box, tapped away back to the map; the entry opens the panel, whose play button
    // opens the next level's start box.
    [Fact]
    public void EachLevelWonAddsAFoodToTheFoodTruck()
    {
        StartWith("DailyEvent_FoodTruck_A");
        var c = ActivityManager.Instance.GetController<FoodTruckActivityController>(ActivityType.DailyEvent_FoodTruck_A);
        Assert.NotNull(IcecreamCar.instance);

        WinTheNextLevel();
        Assert.Equal(1, c.GetUserModel<FoodTruckActivityUserModel>().foodCount);
        WinTheNextLevel();

        Assert.Equal(2, c.GetUserModel<FoodTruckActivityUserModel>().foodCount);
        Assert.True(GameManager.Instance.User.EnergyStatus.IsUnLimitEnergy); // one of the tier's gifts
        GameHost.Click("FoodTruck/Content");
        PlayOpensTheNextLevelsStartBox(GameHost.Shown<FoodTruckActivityMainUI>().PlayLevel);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 22: the truck's queue of three (as at six foods), its spots set apart (a walk takes a second a unit), moves up
    // as the front customers are served: the last one, whose long walk outlasts the two served ahead of it, walks on
    // from the freed spot to the front.
    [Fact]
    public void TheFoodTrucksLastCustomerWalksUpToTheFrontOnceTheOnesAheadAreServed()
    {
        StartWith("DailyEvent_FoodTruck_A");
        IcecreamCar car = IcecreamCar.instance;
        for (int i = 0; i < 3; i++)
            car.WaitPoints[i].position = new Vector3(i < 2 ? i : 11, 0, 0);
        car.RefreshCustomer(3);
        IcecreamCarCustomer last = car.CheckWaitPointCustomer(car.WaitPoints[2]);
        for (int i = 0; i < 2; i++)
        {
            Assert.True(EngineLoop.RunUntil(() => car.CheckWaitPointCustomer(car.WaitPoints[0]) != null
                && car.CheckWaitPointCustomer(car.WaitPoints[0]).GetState() == IcecreamCarCustomer.ECustomerState.Wait, 300));
            car.CheckWaitPointCustomer(car.WaitPoints[0]).DeliverIceCream(); // as the truck's deliver event does
            EngineLoop.RunSeconds(1.5f);
        }
        Assert.True(EngineLoop.RunUntil(() => car.CheckWaitPointCustomer(car.WaitPoints[0]) == last
            && last.GetState() == IcecreamCarCustomer.ECustomerState.Wait, 900));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 23: coins won in levels fill the piggy bank ten-fold, which the shop's piggy tile shows; breaking it from
    // its box goes to the billing check, which answers unpaid, so nothing is granted and the event goes on.
    [Fact]
    public void ThePiggyBankFillsTenFoldAndAnUnpaidBreakGrantsNothing()
    {
        StartWith("DailyEvent_SaveMoney");
        var c = ActivityManager.Instance.GetController<SaveMoneyActivityController>(ActivityType.DailyEvent_SaveMoney);

        int coins = WinTheNextLevel();
        Assert.True(coins > 0);
        Assert.Equal(coins * SaveMoneyActivityController.REWARD_TIMES, c.GetUserModel<SaveMoneyActivityUserModel>().money);
        GameHost.Click("Shop");
        DiamondShopBox shop = GameHost.Shown<DiamondShopBox>();
        Assert.Equal(StringUtil.FormatNum(c.GetMoney(), 6), shop.GetComponentInChildren<DiamondShopItemSavePot>().transform.Find("Num/NumText").GetComponent<Text>().text);
        EngineLoop.RunSeconds(2);
        shop.ClickClose();
        EngineLoop.RunSeconds(1);
        int cash = GameManager.Instance.User.Cash;
        GameHost.Click("PiggyBank/Content");
        GameHost.Shown<SaveMoneyActivityBox>().Buy();
        EngineLoop.RunSeconds(5);

        Assert.Equal(cash, GameManager.Instance.User.Cash);
        Assert.False(c.GetUserModel().isCompleted);
        Assert.Equal(ActivityStatus.Started, c.GetActivityStatus());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 24: the balloon event waits for its bots' names from the server; once they arrive it starts, its
    // entry shows; a won level's bombs move the player up the ranking that the panel shows; play opens the next
    // level's start box.
    [Fact]
    public void TheBalloonEventStartsWhenItsBotsArrive()
    {
        StartWith("DailyEvent_Balloon");
        var c = ActivityManager.Instance.GetController<BalloonActivityController>(ActivityType.DailyEvent_Balloon);
        Assert.Equal(ActivityStatus.Opened, c.GetActivityStatus());
        Assert.Null(HostInput.Find("Balloon/Content"));
        var robots = new List<MTJSONObject>();
        for (int i = 0; i < 4; i++)
        {
            MTJSONObject r = MTJSONObject.CreateDict();
            r.Add("name", "Bot" + i);
            r.Add("fbID", "");
            robots.Add(r);
        }

        c.OnGetEventCRobotsInfoResult(robots);
        EngineLoop.RunSeconds(2);
        foreach (PopupPanel p in Object.FindObjectsOfType<PopupPanel>())
            PopupPanelManager.Current.HideBox(p);
        EngineLoop.RunSeconds(1);

        Assert.Equal(ActivityStatus.Started, c.GetActivityStatus());
        var model = c.GetUserModel<BalloonActivityUserModel>();
        model.RefreshRankList();
        int rank = model.selfRankListItemData.rank;
        WinTheNextLevel();
        Assert.True(model.bombCount > 0);
        int botBombs = model.npcs.Sum(n => n.bombCount);
        for (int i = 0; i < 5; i++)
            model.RefreshRankList(); // the bots take the level's gain once, not again on each refresh
        Assert.Equal(botBombs, model.npcs.Sum(n => n.bombCount));
        EngineLoop.RunSeconds(12); // the map's balloon says its lines
        GameHost.Click("Balloon/Content");
        BalloonActivityMainUI ui = GameHost.Shown<BalloonActivityMainUI>();
        ui.ShowDescUI();
        EngineLoop.Run(30);
        ui.ShowRankUI();
        EngineLoop.Run(30);
        Assert.True(model.selfRankListItemData.rank < rank);
        PlayOpensTheNextLevelsStartBox(ui.PlayLevel);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The level's flow reaches the tracker: the start box's play, the level's start, and its end and detail with the
    // level's log, each posted to the tracker's server (here a listener on this machine).
    [Fact]
    public void AWonLevelsStartEndAndDetailAreSentToTheTracker()
    {
        GameHost.Launch();
        HttpListener server = new HttpListener();
        int port = 0;
        for (int p = 18700; port == 0 && p < 18800; p++)
        {
            try
            {
                server = new HttpListener();
                server.Prefixes.Add("http://127.0.0.1:" + p + "/");
                server.Start();
                port = p;
            }
            catch (HttpListenerException)
            {
                server.Close();
            }
        }
        List<string> posted = new List<string>();
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try { context = server.GetContext(); } catch (HttpListenerException) { return; }
                using (StreamReader body = new StreamReader(context.Request.InputStream))
                    lock (posted)
                        posted.Add(body.ReadToEnd());
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        });
        Tracker.Instance.baseUrl = "http://127.0.0.1:" + port + "/track.do";
        try
        {
            WinTheNextLevel();
        }
        finally
        {
            server.Close();
        }

        List<MTJSONObject> items;
        lock (posted)
            items = posted.SelectMany(json => MTJSON.Deserialize(json)["items"].list).ToList();
        Assert.Contains(items, i => i["action"].s == "play" && i["v1"].s == "1");
        MTJSONObject start = items.Single(i => i["action"].s == "levelStart");
        MTJSONObject end = items.Single(i => i["action"].s == "levelEnd");
        Assert.Equal(1, end["level"].i);
        Assert.Equal(((int)LevelLogResult.Succ).ToString(), end["v4"].s);
        Assert.Single(items, i => i["action"].s == "levelDetail");
        Assert.True(items.IndexOf(start) < items.IndexOf(end));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
