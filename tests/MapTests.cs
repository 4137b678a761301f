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
        Assert.Equal(new[] { "C1", "DoorwayDoor", "DoorwayFlowers" }, map.MapObjects.Keys.OrderBy(k => k).ToArray());
        Assert.Contains(map.MapPoints["Doorway_P1"], map.Charactors["C1"].IdelPoints);
        Assert.Equal("DoorwayDoor", clicked);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 11: the first task pays its star, finishes, activates the next one and shows the mended door.
    [Fact]
    public void TheFirstTaskPaysItsStarAndMendsTheDoor()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        MapEnviromentObject door = MapManager.Current.GetMapEnviromentObject("DoorwayDoor");
        Assert.Equal(-1, door.CurrentSkinIndex);
        user.StarInfo.AddStar(1, TrackGotSource.PassLevel);

        Assert.Equal("T_DoorwayRepairDoor", StartNextTask());

        Assert.Equal(0, user.StarInfo.Star);
        Assert.Equal(TaskStatus.Finish, user.GetTaskInfo("T_DoorwayRepairDoor").Status);
        Assert.Equal(TaskStatus.Active, user.GetTaskInfo("T_DoorwayPlantFlowers").Status);
        Assert.Equal(0, door.CurrentSkinIndex);
        Assert.True(door.CurrSkin.activeSelf);
        Assert.Equal(HopEnvStatus.Normal, HopEnvController.Current.Status);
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
    // at once and confirming keeps it.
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
        other.OnClick();
        EngineLoop.Run(2);
        Assert.Equal(other.skin.index, couch.CurrentSkinIndex);
        SkinCustomizePanel.Current.OnClickConfirm();
        EngineLoop.Run(30);

        Assert.Equal(other.skin.index, user.GetSkinStatus("EntranceCouch").CurrSkin);
        Assert.Equal(other.skin.index, couch.CurrentSkinIndex);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 13: the map asks a name for the neighbour; the box offers the default name and keeps the typed one,
    // trimmed.
    [Fact]
    public void NamingTheNeighbourKeepsTheTypedName()
    {
        GameHost.Launch();

        MapManager.Current.SetObjectName("C4");
        InputNameBox box = GameHost.Shown<InputNameBox>();
        Assert.Equal(LangConfig.Current.GetDefaultLangByKey("objName.default.C4"), box.input.text);
        box.input.text = "  Rosie ";
        box.OnClick();

        GameHost.Gone<InputNameBox>();
        Assert.Equal("Rosie", GameManager.Instance.User.GetObjectName("C4"));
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
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<EvaluationBox>() != null, 900));

        GameHost.Shown<EvaluationBox>();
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
        for (int i = 0; i < 8; i++)
            StartNextTask();
        Assert.Equal(TaskStatus.Build, user.GetTaskInfo("T_BedroomCleanWishtree").Status);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<EvaluationBox>() != null, 900));
        GameHost.Click("EvaluationBox/Close");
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
}
