using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using QuabeRex;
using QuabeRex.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What runs beside the game: social, achievements, notifications, the tutorial, languages, analytics, the cheat
// panel, the HTTP server, subtitles and the developers' test behaviours.
public class MetaTests
{
    // Job 25: sign-in answers not logged in: no connect award is offered; a gift to a friend goes to the
    // (unreachable) server and is not marked sent; an ask is marked.
    [Fact]
    public void OfflineAndNotLoggedInAGiftIsNotSentAndAnAskIsMarked()
    {
        GameHost.Launch();
        bool? loginState = null;
        ModelBinder.BindProp(ModelPropKey.FacebookLoginLogout.ToString(), v => loginState = (bool)v);

        FacebookHelper.Instance.LogIn(SocialTrackSource.SocialPanel, true);
        EngineLoop.Run(5);
        Assert.False(FacebookHelper.Instance.IsLoggedIn);
        Assert.False(loginState.Value);
        Assert.False(new OrderActionFacebookConnectAward().Execute());
        UserModel user = GameManager.Instance.User;
        user.AddFriendModel("friend1");
        EngineLoop.Run(3);
        FriendModel friend = user.GetFriendModel("friend1");
        user.SendGift(friend, SysteItemType.Energy, null, SocialTrackSource.SocialPanel);
        bool? asked = null;
        user.AskGift(new List<string> { "friend1" }, SysteItemType.Energy, null, SocialTrackSource.SocialPanel, r => asked = r);
        EngineLoop.Run(30);

        Assert.False(friend.GiftSended);
        Assert.False(friend.WaitingServer);
        Assert.False(asked.Value);
        Assert.True(friend.GiftAsked);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 29: finishing the first task unlocks its achievement locally; nothing is reported while not signed in.
    [Fact]
    public void TheFirstTaskUnlocksItsAchievement()
    {
        GameHost.Launch();
        Assert.False(UnitySocial.Instance.HasCompletedAchievementId("CgkI86v1r4MBEAIQBw"));

        GameManager.Instance.User.StarInfo.AddStar(1, TrackGotSource.PassLevel);
        GameHost.Click("Home");
        UnityEngine.Object.FindObjectsOfType<MapUITaskItem>().First(i => i.gameObject.activeInHierarchy).OnButtonClick();
        EngineLoop.Run(5);

        Assert.True(UnitySocial.Instance.HasCompletedAchievementId("CgkI86v1r4MBEAIQBw"));
        Assert.False(UnitySocial.Instance.HasCompletedAchievementId("CgkI86v1r4MBEAIQBg"));
        Assert.False(Social.localUser.authenticated);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 31: notifications are scheduled through the device's side at login, on a life spent (when the lives will
    // be full again) and on a task build (when it ends).
    [Fact]
    public void NotificationsAreScheduledOnALifeSpentATaskBuildAndLogin()
    {
        GameHost.Launch();
        List<string> alarms = new List<string>();
        Application.logMessageReceived += (message, stack, type) => { if (message.Contains(".startAlarm(")) alarms.Add(message); };
        EnergyStatus energy = GameManager.Instance.User.EnergyStatus;

        energy.ReduceEnergy(1);
        EngineLoop.Run(5);
        Assert.Single(alarms);
        Assert.EndsWith(", " + (int)energy.lastEnergyCount + ", " + NotificationManager.LIFE_FULL_NOTI_ID + ")", alarms[0]);
        Assert.Contains(new[] { 1, 2, 3 }, i => alarms[0].Contains(LangConfig.Current.GetLangByKey("notification_fullEnergy" + i)));
        NotificationManager.Instance.NotifyTaskBuild(60);
        Assert.EndsWith(", 60, " + NotificationManager.TASK_BUILD_NOTI_ID + ")", alarms[1]);
        NotificationManager.Instance.OnUserLogin();

        Assert.EndsWith(", " + NotificationManager.LOGIN_DAILY_NOTI_ID + ")", alarms[2]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 33: choosing Arabic in the settings' language box re-reads the labels and is kept for the next start;
    // the swear filter replaces a name holding a listed word.
    [Fact]
    public void ChoosingArabicRereadsTheLabelsAndIsKept()
    {
        GameHost.Launch();
        GameObject go = new GameObject("label");
        go.AddComponent<RectTransform>();
        go.AddComponent<Text>();
        UITextLanguage label = go.AddComponent<UITextLanguage>();
        label.checkStartKeys = new string[0];
        label.langKey = "timeDisplay.hour";
        EngineLoop.Run(3);
        Assert.Equal("{0} hour", go.GetComponent<Text>().text);

        GameHost.Click("Settings");
        GameHost.Shown<SettingBox>().OnLanguage();
        LanguageSettingBox box = GameHost.Shown<LanguageSettingBox>();
        box.OnSelect("ar");
        box.OnConfirm();
        GameHost.Gone<LanguageSettingBox>();
        GameHost.Gone<SettingBox>();

        Assert.Equal("{0} ساعة", go.GetComponent<Text>().text);
        Assert.Equal("hello", SwearWordsConfig.Current.SwearWordsFilter_beta("hello"));
        Assert.Equal("Player", SwearWordsConfig.Current.SwearWordsFilter_beta("you idiot"));
        Assert.Empty(EngineLoop.Exceptions);
        EngineLoop.Quit();
        GameHost.Relaunch();
        Assert.Equal("ar", LangConfig.Current.CurLangCode);
    }

    // Job 34: the Adjust login milestone of the second day is sent once, on a start the day after the install.
    [Fact]
    public void AStartTheDayAfterTheInstallSendsTheDay2LoginMilestone()
    {
        GameHost.Launch();
        Assert.Equal(0, PlayerPrefs.GetInt("AdjustHelper_Login_2", 0));
        GameManager.Instance.User.InstallTime = (int)QuabeRex.Utils.TimeUtil.GetUTCTimestamp() - 86400;
        EngineLoop.Quit();

        GameHost.Relaunch();

        Assert.Equal(1, PlayerPrefs.GetInt("AdjustHelper_Login_2", 0));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 35: without the cheat authorization the cheat overlay stays closed; behind it, the panel's buttons act.
    [Fact]
    public void TheCheatPanelStaysClosedWithoutAuthorizationAndActsBehindIt()
    {
        GameHost.Launch();
        Assert.False(GameManager.Instance.IsCheat);
        Cheat.Current.ShowView = true;
        Assert.False(Cheat.Current.gameObject.activeSelf);
        Assert.Null(UnityEngine.Object.FindObjectOfType<CheatPanel>());

        CheatPanel panel = (CheatPanel)Placeholder.AddComponent(new GameObject("CheatPanel"), typeof(CheatPanel));
        panel.userTimeText.placeholder = new GameObject("placeholder").AddComponent<Text>();
        EngineLoop.Run(2);
        int cash = GameManager.Instance.User.Cash;
        Press(panel, "+10000 Cash");
        Press(panel, "SPEED_UP");

        Assert.StartsWith("Time:", panel.timeText.text);
        Assert.Equal(cash + 10000, GameManager.Instance.User.Cash);
        Assert.Equal(2f, Time.timeScale);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A panel button as the panel makes it: a button whose child's text is the command.
    static void Press(CheatPanel panel, string label)
    {
        GameObject button = new GameObject("button");
        GameObject text = new GameObject("text");
        text.transform.SetParent(button.transform);
        text.AddComponent<Text>().text = label;
        panel.onButtonClick(button);
    }

    // Job 37: the simple HTTP server lists persistentDataPath, serves a file, takes an upload and answers 404
    // for a missing file.
    [Fact]
    public void TheHttpServerListsServesAndTakesAnUpload()
    {
        GameHost.Launch();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "hello.txt"), "hi there");
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string root = "http://127.0.0.1:" + port + "/";
        SimpleHTTPServer server = new SimpleHTTPServer(Application.persistentDataPath, port, 1);
        Assert.True(server.Start());
        try
        {
            using (HttpClient client = new HttpClient())
            {
                Assert.Contains("user.db", client.GetStringAsync(root).Result);
                Assert.Equal("hi there", client.GetStringAsync(root + "hello.txt").Result);
                // As a browser's upload form sends it (unquoted boundary).
                string body = "------b1\r\nContent-Disposition: form-data; name=\"file\"; filename=\"up.txt\"\r\n"
                    + "Content-Type: text/plain\r\n\r\nuploaded\nbody\r\n------b1--\r\n";
                ByteArrayContent form = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(body));
                form.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=----b1");
                Assert.Equal(HttpStatusCode.OK, client.PostAsync(root, form).Result.StatusCode);
                Assert.Equal("uploaded\nbody", File.ReadAllText(Path.Combine(Application.persistentDataPath, "up.txt")));
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync(root + "nothing.txt").Result.StatusCode);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    // Job 38: a subtitle player shows each SubRip line in its time window and nothing after.
    [Fact]
    public void TheSubtitlePlayerShowsEachLineInItsTimeWindow()
    {
        GameHost.Launch();
        SubtitlePlayer player = (SubtitlePlayer)Placeholder.AddComponent(new GameObject("subs"), typeof(SubtitlePlayer));
        EngineLoop.Run(1);
        Text text = (Text)typeof(SubtitlePlayer).GetField("_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(player);

        player.Subtitle = "1\n00:00:00,100 --> 00:00:01,000\nHello\n\n2\n00:00:01,500 --> 00:00:02,000\nWorld\n";
        player.Play();
        EngineLoop.RunSeconds(0.5f);
        Assert.Equal("Hello", text.text);
        EngineLoop.RunSeconds(1.2f);
        Assert.Equal("World", text.text);
        EngineLoop.RunSeconds(1f);

        Assert.Equal("", text.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 39: each developer test behaviour runs its Start, Update and input paths.
    [Fact]
    public void TheDeveloperTestBehavioursRun()
    {
        GameHost.Launch();
        Type[] types = { typeof(AnimationTest), typeof(BesizePathTest), typeof(TestMouseEvent), typeof(TestSerializable),
            typeof(TestUIButton), typeof(TrailTest), typeof(TrailTest2), typeof(testFloorAnim), typeof(SkeletonAnimationTest),
            typeof(SkeletonGraphicTest), typeof(CurveTaget), typeof(DetectLeaks) };
        foreach (Type t in types)
            Placeholder.AddComponent(new GameObject(t.Name), t);
        EngineLoop.Run(5);

        GameHost.Click(new GameObject("tap"));
        foreach (KeyCode key in new[] { KeyCode.A, KeyCode.B })
        {
            HostInput.Key(key, true);
            EngineLoop.Run(1);
            HostInput.Key(key, false);
        }
        EngineLoop.Run(30);

        Assert.Empty(EngineLoop.Exceptions);
    }
}
