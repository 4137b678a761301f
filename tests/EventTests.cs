using System.Collections.Generic;
using System.IO;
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
        PreparePanels();
        GameHost.FromTheLauncherToTheMap();
        EngineLoop.RunSeconds(2);
        if (MailBoxUI.current != null)
            MailBoxUI.current.OnClose();
        foreach (PopupPanel p in Object.FindObjectsOfType<PopupPanel>())
            PopupPanelManager.Current.HideBox(p);
        EngineLoop.RunSeconds(1);
    }

    // What the panel prefabs hold in their arrays (a blank prefab's are empty): the food truck panel's seven gift
    // box icons and the Easter panel's five eggs.
    static void PreparePanels()
    {
        GameObject truck = (GameObject)Placeholder.Load("Popup/FoodTruckActivityMainUI", typeof(GameObject));
        FoodTruckActivityMainUI t = (FoodTruckActivityMainUI)Placeholder.AddComponent(truck, typeof(FoodTruckActivityMainUI));
        t.giftBoxIcons = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            t.giftBoxIcons[i] = new GameObject("gift" + i);
            t.giftBoxIcons[i].transform.SetParent(truck.transform, false);
        }
        GameObject easter = (GameObject)Placeholder.Load("Popup/EasterDayActivityMainUI", typeof(GameObject));
        EasterDayActivityMainUI e = (EasterDayActivityMainUI)Placeholder.AddComponent(easter, typeof(EasterDayActivityMainUI));
        e.eggs = new Spine.Unity.SkeletonGraphic[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject egg = new GameObject("egg" + i);
            egg.transform.SetParent(easter.transform, false);
            e.eggs[i] = egg.AddComponent<Spine.Unity.SkeletonGraphic>();
        }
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

    // Job 21: eggs tapped on the map fill the set of five, which gives unlimited lives in their own panel; the
    // entry opens the event's panel, whose play button opens the next level's start box.
    [Fact]
    public void FiveEasterEggsGiveUnlimitedLives()
    {
        StartWith("EasterDay");
        Assert.NotNull(MapEggManager.instance);
        var model = ActivityManager.Instance.GetController(ActivityType.EasterDay).GetUserModel<EasterDayActivityUserModel>();

        Transform eggs = MapEggManager.instance.transform;
        for (int i = 0; i < 4; i++)
            GameHost.Click(eggs.GetChild(i).gameObject); // a tap on the map, which finds the egg by the camera's ray
        EngineLoop.RunSeconds(3);
        Assert.Equal(4, model.eggsCount);
        Assert.False(eggs.GetChild(0).gameObject.activeSelf);
        GameHost.Click(eggs.GetChild(4).gameObject);
        EngineLoop.RunSeconds(3);

        Assert.Equal(0, model.eggsCount);
        Assert.True(GameManager.Instance.User.EnergyStatus.IsUnLimitEnergy);
        GameHost.Shown<EasterDayActivityMapEnegyUI>().ClosePanel();
        EngineLoop.RunSeconds(1);
        GameHost.Click("Easter/Content");
        PlayOpensTheNextLevelsStartBox(GameHost.Shown<EasterDayActivityMainUI>().PlayLevel);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 22: the food truck stands on the map; each level won adds a food; the entry opens the panel, whose
    // play button opens the next level's start box.
    [Fact]
    public void EachLevelWonAddsAFoodToTheFoodTruck()
    {
        StartWith("DailyEvent_FoodTruck_A");
        var c = ActivityManager.Instance.GetController<FoodTruckActivityController>(ActivityType.DailyEvent_FoodTruck_A);
        Assert.NotNull(IcecreamCar.instance);

        ActivityManager.Instance.OnLevelWin();
        ActivityManager.Instance.OnLevelWin();

        Assert.Equal(2, c.GetUserModel<FoodTruckActivityUserModel>().foodCount);
        Assert.True(c.ShowLevelReward());
        GameHost.Click("FoodTruck/Content");
        PlayOpensTheNextLevelsStartBox(GameHost.Shown<FoodTruckActivityMainUI>().PlayLevel);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 23: coins won in levels fill the piggy bank ten-fold; breaking it from its box goes to the billing
    // check, which answers unpaid, so nothing is granted and the event goes on.
    [Fact]
    public void ThePiggyBankFillsTenFoldAndAnUnpaidBreakGrantsNothing()
    {
        StartWith("DailyEvent_SaveMoney");
        var c = ActivityManager.Instance.GetController<SaveMoneyActivityController>(ActivityType.DailyEvent_SaveMoney);
        int cash = GameManager.Instance.User.Cash;

        EventManager.ExecuteEvent<int>("LEVEL_WIN_GOT_COIN", 350);
        Assert.Equal(3500, c.GetUserModel<SaveMoneyActivityUserModel>().money);
        GameHost.Click("PiggyBank/Content");
        GameHost.Shown<SaveMoneyActivityBox>().Buy();
        EngineLoop.RunSeconds(5);

        Assert.Equal(cash, GameManager.Instance.User.Cash);
        Assert.False(c.GetUserModel().isCompleted);
        Assert.Equal(ActivityStatus.Started, c.GetActivityStatus());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 24: the balloon event waits for its bots' names from the server; once they arrive it starts, its
    // entry shows and opens the panel with its description and ranking; play opens the next level's start box.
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
        GameHost.Click("Balloon/Content");
        BalloonActivityMainUI ui = GameHost.Shown<BalloonActivityMainUI>();
        ui.ShowDescUI();
        EngineLoop.Run(30);
        ui.ShowRankUI();
        EngineLoop.Run(30);
        PlayOpensTheNextLevelsStartBox(ui.PlayLevel);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
