using System.Linq;
using UnityEngine;
using Xunit;

// The home map: its areas and characters, decorating tasks, skins, names, character info and the wishing tree.
public class MapTests
{
    // Opens the task list with the map's home button and starts the first active task, as the player's taps do.
    static string StartNextTask()
    {
        GameHost.Click("Home");
        MapUITaskItem item = Object.FindObjectsOfType<MapUITaskItem>().First(i => i.gameObject.activeInHierarchy);
        item.OnButtonClick();
        EngineLoop.Run(3);
        return item.taskKey;
    }

    // Job 10: a new player's map holds the first area's objects and point, C1 on its point, and a tapped object
    // reports its click.
    [Fact]
    public void TheMapHoldsTheFirstAreaAndATappedObjectReportsItsClick()
    {
        GameHost.Launch();
        MapManager map = MapManager.Current;
        string clicked = null;
        QuabeRex.EventManager.RegisterEvent<string>("MAP_OBJECT_ON_CLICK", id => clicked = id);

        GameHost.Click(map.MapObjects["DoorwayDoor"].gameObject);
        EngineLoop.RunSeconds(10f);

        Assert.Equal(HopEnvStatus.Normal, HopEnvController.Current.Status);
        Assert.True(map.mapArea["Doorway"].IsUnlock);
        Assert.False(map.mapArea["Entrance"].IsUnlock);
        Assert.Equal(new[] { "C1", "DoorwayDoor", "DoorwayFlowers", "DoorwaySign" }, map.MapObjects.Keys.OrderBy(k => k).ToArray());
        Assert.Contains(map.MapPoints["Doorway_P1"], map.Charactors["C1"].IdelPoints);
        Assert.Equal("DoorwayDoor", clicked);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 10: a drag on the map moves the map camera against the finger.
    [Fact]
    public void ADragMovesTheMapCamera()
    {
        GameHost.Launch();
        if (MailBoxUI.current != null)
            MailBoxUI.current.OnClose();
        EngineLoop.Run(30);
        GameObject door = MapManager.Current.MapObjects["DoorwayDoor"].gameObject;
        Vector3 before = Camera.main.transform.position;

        HostInput.Down(door);
        EngineLoop.Step();
        HostInput.Drag(door, new Vector2(100f, 0f));
        EngineLoop.Step();
        HostInput.Up(door);
        EngineLoop.Run(2);

        Assert.True(Camera.main.transform.position.x < before.x - 0.5f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 10: C1's idle action on her point lasts a while, and her speech bubble shows its text meanwhile.
    [Fact]
    public void TheFirstCharacterTalksOnHerPoint()
    {
        GameHost.Launch();
        if (MailBoxUI.current != null)
            MailBoxUI.current.OnClose();
        EngineLoop.Run(10);

        SpeechBubble bubble = Object.FindObjectOfType<SpeechBubble>();
        Assert.True(bubble != null && bubble.content.activeInHierarchy, "no speech bubble shown");
        Assert.Equal(LangConfig.Current.GetLangByKey("sb.default.1_1_1"), bubble.GetComponentInChildren<UnityEngine.UI.Text>().text);
        MapCharactorObject c1 = MapManager.Current.Charactors["C1"];
        Assert.True(c1.IsAnim("Talk"));
        Assert.True(EngineLoop.RunUntil(() => !c1.IsAnim("Talk"), 600)); // the talk ends, she stands again
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Jobs 11 and 29: the first task pays its star, finishes, activates the next one and shows the mended door; its
    // achievement unlocks locally, and nothing is reported while not signed in.
    [Fact]
    public void TheFirstTaskPaysItsStarAndMendsTheDoor()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        MapEnviromentObject door = MapManager.Current.GetMapEnviromentObject("DoorwayDoor");
        Assert.Equal(-1, door.CurrentSkinIndex);
        Assert.False(UnitySocial.Instance.HasCompletedAchievementId("CgkI86v1r4MBEAIQBw"));
        user.StarInfo.AddStar(1, TrackGotSource.PassLevel);

        Assert.Equal("T_DoorwayRepairDoor", StartNextTask());

        Assert.Equal(0, user.StarInfo.Star);
        Assert.Equal(TaskStatus.Finish, user.GetTaskInfo("T_DoorwayRepairDoor").Status);
        Assert.Equal(TaskStatus.Active, user.GetTaskInfo("T_DoorwayPlantFlowers").Status);
        Assert.Equal(0, door.CurrentSkinIndex);
        Assert.True(door.CurrSkin.activeSelf);
        Assert.Equal(HopEnvStatus.Normal, HopEnvController.Current.Status);
        Assert.True(UnitySocial.Instance.HasCompletedAchievementId("CgkI86v1r4MBEAIQBw"));
        Assert.False(UnitySocial.Instance.HasCompletedAchievementId("CgkI86v1r4MBEAIQBg"));
        Assert.False(Social.localUser.authenticated);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 11, without the stars: the task stays and the next level's start box opens instead.
    [Fact]
    public void ATaskWithoutEnoughStarsOpensTheNextLevelsStartBox()
    {
        GameHost.Launch();

        string task = StartNextTask();

        Assert.Equal(TaskStatus.Active, GameManager.Instance.User.GetTaskInfo(task).Status);
        Assert.Equal(ShowStartBoxReason.fromTask, PopupPanelManager.Current.GetShowStartBoxReason());
        Assert.Equal(GameManager.Instance.User.CurrMaxLevel + 1, LevelStart.LevelId);
        GameHost.Shown<LevelStart>();
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 12: once the couch task is done, a long press on the couch opens the skin panel; another skin shows
    // at once, and with no Back meanwhile, confirming keeps it, and it stays after a restart.
    [Fact]
    public void ALongPressOnTheCouchChangesItsSkin()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        user.StarInfo.AddStar(18, TrackGotSource.PassLevel);
        for (int i = 0; i < 4; i++)
            StartNextTask();
        MapEnviromentObject couch = MapManager.Current.GetMapEnviromentObject("EntranceCouch");
        int before = user.GetSkinStatus("EntranceCouch").CurrSkin;

        HostInput.Down(couch.gameObject);
        EngineLoop.RunSeconds(1f);
        HostInput.Up(couch.gameObject);
        EngineLoop.Run(30);
        Assert.Equal(HopEnvStatus.Editer, HopEnvController.Current.Status);
        Assert.True(SkinCustomizePanel.Current.IsShow);
        SkinChoiceItem other = Object.FindObjectsOfType<SkinChoiceItem>().First(c => c.gameObject.activeInHierarchy && c.skin != null && c.skin.index != before);
        GameHost.Click(other.gameObject);
        Assert.Equal(other.skin.index, couch.CurrentSkinIndex);
        Assert.Null(HostInput.Find("MapUIEditer/Back")); // the choice ends by Confirm
        GameHost.Click("SkinCustomizePanel/Content/Confirm");
        EngineLoop.Run(30);

        Assert.Equal(other.skin.index, user.GetSkinStatus("EntranceCouch").CurrSkin);
        Assert.Equal(other.skin.index, couch.CurrentSkinIndex);
        Assert.Empty(EngineLoop.Exceptions);
        EngineLoop.Quit();
        GameHost.Relaunch();
        Assert.Equal(other.skin.index, MapManager.Current.GetMapEnviromentObject("EntranceCouch").CurrentSkinIndex);
    }

    // Job 12: a button effect like the editor's Back, whose show's finish callback starts its hide (as MapUIEditer's
    // does with a skin pending): that hide runs to its end, the button hidden and taking input again.
    [Fact]
    public void AHideStartedAsTheBackButtonsShowEndsRunsToItsEnd()
    {
        GameHost.Launch();
        GameObject back = new GameObject("Back");
        GameObject content = new GameObject("Content");
        content.transform.SetParent(back.transform);
        back.AddComponent<UnityEngine.UI.Button>();
        UIElementEffect effect = back.AddComponent<UIElementEffect>();
        effect.activeChange = true;
        effect.showAction = back.AddComponent<UIElementEffectFadeInAction>();
        effect.hideAction = back.AddComponent<UIElementEffectFadeOutAction>();
        effect.actionFinishCallback = interrupt => { if (!interrupt && effect.IsShowAction) effect.HideAnim(); };

        effect.ShowAnim();
        EngineLoop.RunSeconds(1f);
        Assert.False(content.activeSelf);
        Assert.True(effect.IsSelectable());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 13: meeting the neighbour asks her name: the box offers the default name, refuses a blank one and keeps
    // the typed one, trimmed, which her head then reads; after a restart the settings box's name row offers it again,
    // and the player's name row renames the player, whose name the map's sign then shows.
    [Fact]
    public void MeetingTheNeighbourAsksHerNameAndKeepsIt()
    {
        GameHost.Launch();
        GameManager.Instance.User.StarInfo.AddStar(18, TrackGotSource.PassLevel);
        for (int i = 0; i < 7; i++)
            StartNextTask();

        InputNameBox box = GameHost.Shown<InputNameBox>();
        Assert.Equal("C4", box.Key);
        Assert.Equal(LangConfig.Current.GetDefaultLangByKey("objName.default.C4"), box.input.text);
        box.input.text = "  ";
        GameHost.Click("InputNameBox/OK");
        GameHost.Shown<InputNameBox>();
        box.input.text = "  Rosie ";
        GameHost.Click("InputNameBox/OK");
        GameHost.Gone<InputNameBox>();
        Assert.Equal("Rosie", GameManager.Instance.User.GetObjectName("C4"));
        GameHost.Click("CharacterInfo");
        Assert.Contains(Object.FindObjectsOfType<CharacterInfoHeadIcon>(), h => h.GetComponentInChildren<UITextLanguage>().textStr == "Rosie");
        GameHost.Click("MapUICharacterInfo/Close");

        EngineLoop.Quit();
        GameHost.Relaunch();
        GameHost.Click("Settings");
        GameHost.Click("C4/Name");
        Assert.Equal("Rosie", GameHost.Shown<InputNameBox>().input.text);
        GameHost.Click("InputNameBox/OK");
        GameHost.Click("P0/Name");
        GameHost.Shown<InputNameBox>().input.text = "Sam";
        GameHost.Click("InputNameBox/OK");
        Assert.Equal("Sam", ((MapSign)MapManager.Current.GetMapEnviromentObject("DoorwaySign")).signText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 14: the character info button shows the unlocked characters' heads; a head opens its info box.
    [Fact]
    public void ACharactersHeadOpensItsInfo()
    {
        GameHost.Launch();
        GameManager.Instance.User.StarInfo.AddStar(1, TrackGotSource.PassLevel);
        StartNextTask();

        GameHost.Click("CharacterInfo");
        Assert.Equal(HopEnvStatus.CharacterInfo, HopEnvController.Current.Status);
        Object.FindObjectsOfType<CharacterInfoHeadIcon>()[0].OnClick();
        EngineLoop.Run(30);

        GameHost.Shown<CharacterInfoPanel>();
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Jobs 30 and 11: the tasks before the neighbour's ask no rating; the one that brings in C4, who asks for it,
    // shows the rating box on the map.
    [Fact]
    public void TheRatingBoxShowsAfterTheTaskThatUnlocksTheNeighbour()
    {
        GameHost.Launch();
        GameManager.Instance.User.StarInfo.AddStar(7, TrackGotSource.PassLevel);
        for (int i = 0; i < 6; i++)
            StartNextTask();
        EngineLoop.Run(60);
        Assert.Null(Object.FindObjectOfType<EvaluationBox>());

        Assert.Equal("T_EntranceMeettheNeighbors", StartNextTask());
        GameHost.Click("InputNameBox/OK"); // the neighbour's name, asked on meeting her
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<EvaluationBox>() != null, 900));

        GameHost.Shown<EvaluationBox>();
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 10: once the neighbour is met, C1 and her neighbour talk on the couch; C1 then stands up and walks on to
    // talk at another point.
    [Fact]
    public void AfterTheCouchTalkC1WalksOnToAnotherPoint()
    {
        GameHost.Launch();
        GameManager.Instance.User.StarInfo.AddStar(18, TrackGotSource.PassLevel);
        for (int i = 0; i < 7; i++)
            StartNextTask();
        GameHost.Click("InputNameBox/OK");
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<EvaluationBox>() != null, 900));
        GameHost.Click("EvaluationBox/Close");

        MapCharactorObject c1 = MapManager.Current.Charactors["C1"];
        Assert.True(EngineLoop.RunUntil(() => c1.IsAnim("SitTalk"), 900));
        Assert.True(EngineLoop.RunUntil(() => c1.IsAnim(MapCharactorObject.StandUpAction), 900));
        Assert.True(EngineLoop.RunUntil(() => c1.IsAnim("Talk"), 300));
        Assert.NotEqual("Entrance_P2", c1.CurrMapPoint.id);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Jobs 26 and 11: a star for each shipped level pays the tasks up to the wishing tree's, unlocking every
    // character and fun fact; the tree's build time is sped up with coins, and the tree then stands at its first stage.
    [Fact]
    public void TheWishingTreeTaskSpedUpWithCoinsShowsTheTree()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        user.StarInfo.AddStar(QuabeRex.Singleton<GameConfig>.Instance.levelIdList.Count, TrackGotSource.PassLevel);
        for (int i = 0; i < 7; i++)
            StartNextTask();
        GameHost.Click("InputNameBox/OK"); // the neighbour's name, asked on meeting her
        if (MailBoxUI.current != null) // the mails, shown once the name box is closed
            MailBoxUI.current.OnClose();
        StartNextTask();
        Assert.Equal(TaskStatus.Build, user.GetTaskInfo("T_BedroomCleanWishtree").Status);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<EvaluationBox>() != null, 900));
        GameHost.Click("EvaluationBox/Close");
        EngineLoop.RunSeconds(5f); // the build's start cutscene
        int cash = user.Cash;

        GameHost.Click("T_BedroomCleanWishtree");
        EngineLoop.Run(20);
        TimeSpeedUpBox box = GameHost.Shown<TimeSpeedUpBox>();
        int cost = int.Parse(box.costText.text);
        box.OnSpeedUp();
        EngineLoop.Run(60);

        Assert.Equal(cash - cost, user.Cash);
        Assert.Equal(TaskStatus.Finish, user.GetTaskInfo("T_BedroomCleanWishtree").Status);
        Assert.Equal(1, MapWishingTree.instance.CurrentSkinIndex);
        Assert.True(MapWishingTree.instance.CurrSkin.activeSelf);
        CharacterInfoUserModel infos = user.GetDataModel<CharacterInfoUserModel>();
        Assert.Equal(new[] { "C1", "C4", "C9" }, infos.unlockedCharacters.Keys.OrderBy(k => k).ToArray());
        Assert.Equal(new[] { "F1", "F2" }, infos.unlockedCharacters.Values.SelectMany(c => c.unlockedFunFacts).OrderBy(k => k).ToArray());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 26: a restart while the tree's task is building replays its start cutscene and keeps the build.
    [Fact]
    public void ARestartDuringTheTreesBuildKeepsBuilding()
    {
        GameHost.Launch();
        GameManager.Instance.User.StarInfo.AddStar(18, TrackGotSource.PassLevel);
        for (int i = 0; i < 8; i++)
            StartNextTask();
        EngineLoop.Quit();

        GameHost.Relaunch();

        Assert.Equal(TaskStatus.Build, GameManager.Instance.User.GetTaskInfo("T_BedroomCleanWishtree").Status);
        Assert.NotNull(CutsceneManager.Current.Get("Task_BedroomCleanWishtree_Build"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
