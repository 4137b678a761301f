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

    // Job 33: choosing Arabic in the settings' language box shows at once on the map (reloaded) in the lives' label
    // and the map's sign, their letters joined; it is kept for the next start, where the first character's speech
    // bubble joins its letters too; the swear filter replaces a name holding a listed word.
    [Fact]
    public void ChoosingArabicRereadsTheLabelsAndIsKept()
    {
        GameHost.Launch();
        Assert.Equal("Full", UserInfo.Current.energyPropertyView.heartCoolDown.text);

        GameHost.Click("Settings");
        GameHost.Shown<SettingBox>().OnLanguage();
        LanguageSettingBox box = GameHost.Shown<LanguageSettingBox>();
        box.OnSelect("ar");
        box.OnConfirm();
        GameHost.Gone<LanguageSettingBox>();
        GameHost.Gone<SettingBox>();

        // The lives' label "ممتلئ" (full), its letters joined, laid out right to left.
        Assert.True(EngineLoop.RunUntil(() => UserInfo.Current != null && UserInfo.Current.energyPropertyView.heartCoolDown.text == "\uFE8A\uFEE0\uFE98\uFEE4\uFEE3", 600));
        // The map's sign, the player's default name "لاعب", joined too.
        Assert.True(EngineLoop.RunUntil(() => ((MapSign)MapManager.Current.GetMapEnviromentObject("DoorwaySign")).signText.text == "\uFE90\uFECB\uFEFB", 300));
        Assert.Equal("hello", SwearWordsConfig.Current.SwearWordsFilter_beta("hello"));
        Assert.Equal("Player", SwearWordsConfig.Current.SwearWordsFilter_beta("you idiot"));
        Assert.Empty(EngineLoop.Exceptions);
        EngineLoop.Quit();
        GameHost.Relaunch();
        Assert.Equal("ar", LangConfig.Current.CurLangCode);
        Func<Text> bubble = () => UnityEngine.Object.FindObjectOfType<SpeechBubble>()?.GetComponentInChildren<Text>();
        Assert.True(EngineLoop.RunUntil(() => bubble() != null && bubble().text.Any(c => c >= '\u0600' && c <= '\u06FF' || c >= '\uFE70'), 600));
        Assert.DoesNotContain(bubble().text, c => c >= '\u0621' && c <= '\u064A'); // no letter left unjoined
    }

    // Music switched off in the settings stops the map's music; switched on, it plays again.
    [Fact]
    public void MusicSwitchedOffInTheSettingsStopsTheMapMusicAndOnRestartsIt()
    {
        GameHost.Launch();
        AudioSource music = SoundManager.Instance.GetComponents<AudioSource>().Single(a => a.loop);
        Assert.True(music.isPlaying);
        Assert.Equal("MapBGM", music.clip.name);

        GameHost.Click("Settings");
        GameHost.Click("Music");
        Assert.False(GameManager.Instance.User.MusicEnabled);
        Assert.False(music.isPlaying);
        GameHost.Click("Music");
        Assert.True(music.isPlaying);
        Assert.Equal("MapBGM", music.clip.name);
        Assert.Empty(EngineLoop.Exceptions);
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

    // Job 35: without the cheat authorization the cheat overlay stays closed; behind it, the overlay's button opens the
    // panel, whose command buttons act.
    [Fact]
    public void TheCheatPanelStaysClosedWithoutAuthorizationAndActsBehindIt()
    {
        GameHost.Launch();
        Assert.False(GameManager.Instance.IsCheat);
        Cheat.Current.ShowView = true;
        Assert.False(Cheat.Current.gameObject.activeSelf);
        Assert.Null(HostInput.Find("Cheat/CheatPanel"));

        BehindTheCheck();
        GameHost.Click("Cheat/CheatPanel");
        CheatPanel panel = UnityEngine.Object.FindObjectOfType<CheatPanel>();
        Assert.True(panel.gameObject.activeInHierarchy);
        int cash = GameManager.Instance.User.Cash;
        GameHost.Click(Command("+10000 Cash"));
        GameHost.Click(Command("SPEED_UP"));

        Assert.StartsWith("Time:", panel.timeText.text);
        Assert.Equal(cash + 10000, GameManager.Instance.User.Cash);
        Assert.Equal(2f, Time.timeScale);
        Assert.Empty(EngineLoop.Exceptions);

        // Behind the check an exception shows in the error box: an editor version that is no number.
        GameHost.Click(Command("Set Editor Version"));
        Assert.IsType<FormatException>(Assert.Single(EngineLoop.Exceptions));
        Assert.StartsWith("FormatException:", ErrorBox.current.textError.text);
    }

    // The state that the cheat authorization sets when a grant checks out (none does here), then the overlay's
    // refresh, as the game's start does after reading the grant.
    internal static void BehindTheCheck()
    {
        typeof(ValsaZo).GetField("_authorized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(ValsaZo.Instance, true);
        Cheat.Current.UpdateActive();
    }

    // The cheat panel's button of that command, by its label.
    static GameObject Command(string label)
    {
        return HostInput.ActiveObjects().Single(go => go.name == "Command(Clone)" && go.GetComponentInChildren<Text>().text == label);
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
                // A line longer than the 4096-byte buffer keeps the line break before it.
                string longText = "first\n" + new string('x', 5000);
                form = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(body.Replace("uploaded\nbody", longText).Replace("up.txt", "long.txt")));
                form.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=----b1");
                Assert.Equal(HttpStatusCode.OK, client.PostAsync(root, form).Result.StatusCode);
                Assert.Equal(longText, File.ReadAllText(Path.Combine(Application.persistentDataPath, "long.txt")));
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync(root + "nothing.txt").Result.StatusCode);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    // Job 38: a subtitle player shows each SubRip line in its time window and nothing after; a pause holds its place.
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
        player.Pause();
        EngineLoop.RunSeconds(3f);
        player.UnPause();
        EngineLoop.RunSeconds(0.2f);
        Assert.Equal("Hello", text.text);
        EngineLoop.RunSeconds(1f);
        Assert.Equal("World", text.text);
        EngineLoop.RunSeconds(1f);

        Assert.Equal("", text.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 39: each developer test behaviour does what it shows, from the frame loop's messages (Update, OnGUI), the
    // pointer's OnMouse* messages and clicks, keys, and presses of its OnGUI buttons.
    [Fact]
    public void TheDeveloperTestBehavioursDoWhatTheyShow()
    {
        GameHost.Launch();
        List<string> logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);

        AnimationTest anim = Add<AnimationTest>();
        anim.aniCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1000f, 1f));
        EngineLoop.Run(2);
        Assert.True(anim.transform.localPosition.y > 0f);
        Assert.Equal(anim.aniCurve.Evaluate(Time.time) * 500f, anim.transform.localPosition.y, 3);

        // A left click flies the Bezier target and the trail to the clicked point; TrailTest2 draws nothing.
        BesizePathTest bezier = Add<BesizePathTest>();
        TrailTest trail = Add<TrailTest>();
        TrailTest2 trail2 = Add<TrailTest2>();
        Transform trail2Trail = (Transform)typeof(TrailTest2).GetField("trail", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(trail2);
        GameObject point = new GameObject("point");
        point.transform.position = new Vector3(3f, 2f, 0f);
        EngineLoop.Run(1);
        GameHost.Click(point);
        Assert.True(Vector3.Distance(new Vector3(3f, 2f, 0f), bezier.endTF.position) < 0.01f);
        EngineLoop.RunSeconds(1f);
        Transform trailTrail = (Transform)typeof(TrailTest).GetField("trail", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(trail);
        Assert.True(Vector3.Distance(new Vector3(3f, 2f, 0f), bezier.targetTF.position) < 0.01f);
        Assert.True(Vector3.Distance(new Vector3(3f, 2f, 0f), trailTrail.localPosition) < 0.01f);
        Assert.NotEqual(Quaternion.identity, trailTrail.localRotation);
        Assert.Equal(Vector3.zero, trail2Trail.localPosition);

        // OnMouseUpAsButton: only a release over the collider the press began on.
        TestMouseEvent mouse = Add<TestMouseEvent>();
        mouse.gameObject.AddComponent<BoxCollider2D>();
        EngineLoop.Run(1);
        HostInput.Down(mouse.gameObject);
        HostInput.Up(point);
        Assert.DoesNotContain("mouse click: TestMouseEvent", logs);
        GameHost.Click(mouse.gameObject);
        Assert.Single(logs, "mouse click: TestMouseEvent");

        // The swap types of combo pairs, then four delayed calls, one a second.
        Add<TestSerializable>();
        EngineLoop.Run(1);
        Assert.Contains(">>>1: None, Normal, Striped_Normal, Dye, Dye", logs);
        Assert.Contains(">>>2: Square_Normal, Square_Normal, Square_Striped, Dye, Dye", logs);
        EngineLoop.RunSeconds(4.5f);
        Assert.Equal(new[] { "i is  0", "i is  1", "i is  2", "i is  3" }, logs.Where(l => l.StartsWith("i is")));

        // The button's click plays the blank ice layer on the Spine animation under its object.
        TestUIButton uiButton = Add<TestUIButton>();
        GameObject iceLayer = new GameObject("ice");
        iceLayer.transform.SetParent(uiButton.obj.transform);
        Spine.Unity.SkeletonAnimation ice = iceLayer.AddComponent<Spine.Unity.SkeletonAnimation>();
        uiButton.gameObject.AddComponent<Button>().onClick.AddListener(uiButton.OnClick);
        EngineLoop.Run(1);
        GameHost.Click(uiButton.gameObject);
        Assert.Equal("IceLayer1_blank", ice.AnimationName);

        // Key A lays the 3 x 2 floor blocks in square shells (1 + 3 + 2), key B colours them red one by one.
        testFloorAnim floor = Add<testFloorAnim>();
        floor.RowNum = 3;
        floor.LineNum = 2;
        EngineLoop.Run(1);
        foreach (KeyCode key in new[] { KeyCode.A, KeyCode.B })
        {
            HostInput.Key(key, true);
            EngineLoop.Run(1);
            HostInput.Key(key, false);
        }
        Assert.Equal(6, floor.floorBlocks.Count);
        Assert.Equal(Color.red, floor.floorBlocks[0].GetComponent<SpriteRenderer>().color);
        Assert.NotEqual(Color.red, floor.floorBlocks[5].GetComponent<SpriteRenderer>().color);
        EngineLoop.RunSeconds(1f);
        Assert.All(floor.floorBlocks, b => Assert.Equal(Color.red, b.GetComponent<SpriteRenderer>().color));

        // The Spine test overlays: a button per skin and animation; ClearTracks empties the track, Anim_<name> plays it.
        GameObject spine = new GameObject("spine");
        Spine.Unity.SkeletonAnimation skeleton = spine.AddComponent<Spine.Unity.SkeletonAnimation>();
        skeleton.AnimationName = "idle";
        spine.AddComponent<SkeletonAnimationTest>();
        EngineLoop.Run(2);
        Assert.Contains("[Skin_default]", HostInput.GuiControls);
        PressGui("ClearTracks");
        Assert.Null(skeleton.AnimationState.GetCurrent(0));
        PressGui("Anim_idle");
        Assert.Equal("idle", skeleton.AnimationState.GetCurrent(0).Animation.Name);
        UnityEngine.Object.Destroy(spine);
        GameObject graphicObject = new GameObject("graphic");
        Spine.Unity.SkeletonGraphic graphic = graphicObject.AddComponent<Spine.Unity.SkeletonGraphic>();
        graphic.AnimationState.SetAnimation(0, "walk", true);
        graphicObject.AddComponent<SkeletonGraphicTest>();
        EngineLoop.Run(2);
        PressGui("ClearTracks");
        Assert.Null(graphic.AnimationState.GetCurrent(0));
        PressGui("Anim_Clear_walk");
        Assert.Equal("walk", graphic.AnimationState.GetCurrent(0).Animation.Name);
        UnityEngine.Object.Destroy(graphicObject);

        // Play launches a copy of the flying prefab under a new parent in the holder, on the first path, mirrored.
        CurveTaget curve = Add<CurveTaget>();
        curve.perfabs.AddComponent<iTweenEvent>();
        curve.tar.transform.position = new Vector3(2f, 1f, 0f);
        EngineLoop.Run(1);
        PressGui("Play");
        Assert.Equal(1, curve.holder.transform.childCount);
        iTweenEvent flight = curve.holder.transform.GetChild(0).GetComponentInChildren<iTweenEvent>();
        Assert.True(flight.IsPlaying);
        Assert.Equal("flying_path1", flight.Values["path"]);
        Assert.Equal(new Vector3(-2f, -1f, 0f), flight.TargetPos);
        Assert.True(flight.Reflect);
        UnityEngine.Object.Destroy(curve.gameObject);

        // A wave laid on the water (raised on nodes 0-20, the rest on the bottom) spreads past the node beside it in one step.
        Water2D water = Add<Water2D>();
        EngineLoop.Run(1);
        water.SetTargetHead(0f);
        EngineLoop.Run(1);
        Transform column = water.transform.Cast<Transform>().Where(c => c.name == "waterMesh(Clone)").ElementAt(23);
        Assert.True(column.GetComponent<MeshFilter>().mesh.vertices[0].y > 0f);
        UnityEngine.Object.Destroy(water.gameObject);

        // The count of live objects by type, most first.
        Add<DetectLeaks>();
        EngineLoop.Run(2);
        Assert.Contains("DetectLeaks: 1", HostInput.GuiControls);
        Assert.StartsWith("UnityEngine.GameObject: ", HostInput.GuiControls[0]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    static T Add<T>() where T : Component
    {
        return (T)Placeholder.AddComponent(new GameObject(typeof(T).Name), typeof(T));
    }

    // An OnGUI button pressed by its label, as the player does, then a frame for its OnGUI to answer.
    static void PressGui(string label)
    {
        Assert.True(HostInput.PressGui(label), "no OnGUI button " + label);
        EngineLoop.Run(1);
    }
}
