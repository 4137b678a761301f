using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A level from the map: the start box, the loading screen, swaps by pointer input, and the level's end.
public class LevelTests
{
    // From the map's play button through the start box's play button and the loading screen into level 1.
    static LevelController PlayLevel1()
    {
        GameHost.Click("Play");
        Assert.Equal(1, LevelStart.LevelId);
        GameHost.Click("LevelStart/Play");
        Assert.True(EngineLoop.RunUntil(() => LevelController.Current != null && LevelController.Current.PlayStep == LevelPlayStep.Playing
            && !LoadingTips.Instance.gameObject.activeSelf, 600));
        Assert.Equal("LevelScene", SceneManager.GetActiveScene().name);
        return LevelController.Current;
    }

    // Level 1's first move is guided: the tutorial lets only its two cells move, the first towards the second.
    static void GuidedSwapByInput(LevelController lc)
    {
        List<CellModel> guided = QuabeRex.Singleton<TutorManager>.Instance.CtrlList;
        Assert.Equal(2, guided.Count);
        SwapByInput(lc, guided[0], guided[1]);
    }

    // Presses the element on a cell and drags it one cell to a neighbour.
    static void SwapByInput(LevelController lc, CellModel from, CellModel to)
    {
        GameObject view = lc.currGridView.GetElement(from.element).gameObject;
        float oneCell = HostInput.ScreenPosition(lc.GetElementView(0, 1).gameObject).x - HostInput.ScreenPosition(lc.GetElementView(0, 0).gameObject).x;
        HostInput.Down(view);
        HostInput.Drag(view, new Vector2(to.col - from.col, to.row - from.row) * oneCell);
        HostInput.Up(view);
    }

    static bool BackOnTheMap()
    {
        return SceneManager.GetActiveScene().name == "MapScene" && GameManager.Instance.CurrSceneType == SceneType.MapScene;
    }

    // Jobs 2 and 6: level 1 is built behind the loading screen with its moves and target; the guided swap by
    // input costs a move, ends the guide and the board settles full, a view on every cell and no other.
    [Fact]
    public void TheGuidedSwapInLevel1CostsAMoveAndTheBoardRefills()
    {
        GameHost.Launch();
        LevelController lc = PlayLevel1();
        Assert.Equal(49, lc.currGridView.items.Count);
        Assert.Equal("20", LevelTopBar.Current.movesNum.text);
        Assert.Equal("12", HostInput.Find("require0/numLabel").GetComponent<Text>().text);

        GuidedSwapByInput(lc);
        Assert.Equal(19, lc.level.moves);
        // The ended guide holds the back key for a moment; then the key asks to quit.
        Assert.True(lc.IsBackBtnBlocked);
        BoxTests.Back();
        GameHost.Gone<GameQuitComfirmBox>();
        Assert.True(EngineLoop.RunUntil(() => Engine.Instance.isStable, 300));
        Assert.Empty(QuabeRex.Singleton<TutorManager>.Instance.CtrlList);

        Assert.Equal("19", LevelTopBar.Current.movesNum.text);
        List<ElementModel> onBoard = lc.level.currentGrid.cells.SelectMany(r => r)
            .Where(c => c != null && c.element != null).Select(c => c.element).ToList();
        Assert.Equal(49, onBoard.Count);
        Assert.All(onBoard, e => Assert.NotNull(lc.currGridView.GetElement(e)));
        Assert.Equal(49, lc.currGridView.items.Count);
        EngineLoop.RunSeconds(2);
        BoxTests.Back();
        EngineLoop.Run(2);
        Assert.NotNull(Object.FindObjectOfType<GameQuitComfirmBox>());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 8: a won level shows the congratulation and the reward; the reward's tap goes back to the map with
    // a star, the coins and the next level.
    [Fact]
    public void AWonLevelRewardsAStarAndCoinsAndReturnsToTheMap()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        int cash = user.Cash;
        LevelController lc = PlayLevel1();
        foreach (TargetModel target in lc.level.targets)
            target.SetCheatWin();

        GuidedSwapByInput(lc);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CongratulationTip>() != null, 300));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UILevelReward>() != null, 900));
        int reward = LevelTopBar.Current.CoinReward;
        Assert.True(reward >= LevelSetConfig.Current.PassLevelReward);
        EngineLoop.RunSeconds(4);
        GameHost.Click(Object.FindObjectOfType<UILevelReward>().gameObject);

        Assert.True(EngineLoop.RunUntil(BackOnTheMap, 3000));
        Assert.Equal(1, user.StarInfo.Star);
        Assert.Equal(cash + reward, user.Cash);
        Assert.Equal(2, user.LevelStatus.Level);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 8: out of moves, five more are offered for coins and bought; out again, giving up costs a life and goes back
    // to the map on the same level.
    [Fact]
    public void OutOfMovesFiveMoreAreBoughtWithCoinsAndGivingUpCostsALife()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        int cash = user.Cash;
        UnityEngine.Random.InitState(1); // the board's refills, whatever the map drew before (its characters' idle actions)
        LevelController lc = PlayLevel1();
        lc.level.moves = 1;

        GuidedSwapByInput(lc);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<AddFiveStep>() != null, 900));
        Assert.Equal("90", GameHost.Shown<AddFiveStep>().costText.text);
        GameHost.Click("buyButton");
        Assert.Equal(5, lc.level.moves);
        Assert.Equal(cash - 90, user.Cash);

        lc.level.moves = 1;
        SwapablePair pair = Engine.Instance.GetAllSwapablePairs(lc.level.currentGrid.activeRange).First();
        SwapByInput(lc, pair.activeCell, pair.passiveCell);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<AddFiveStep>() != null, 900));
        GameHost.Click("closeButton");

        Assert.True(EngineLoop.RunUntil(BackOnTheMap, 900));
        Assert.Equal(CommonConfig.energyMax - 1, user.EnergyStatus.Energy);
        Assert.Equal(1, user.LevelStatus.Level);
        Assert.False(user.LevelStatus.IsPass);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 8, short of coins: the offer's buy opens the coin shop over it; closing the shop leaves the offer up and the
    // level still out of moves.
    [Fact]
    public void OutOfMovesWithoutCoinsTheOffersBuyOpensTheShopOverIt()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        user.ReduceCash(user.Cash, UseCashSourceType.Cheat);
        LevelController lc = PlayLevel1();
        lc.level.moves = 1;

        GuidedSwapByInput(lc);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<AddFiveStep>() != null, 900));
        GameHost.Click("buyButton");
        GameHost.Shown<DiamondShopBox>().ClickClose();
        GameHost.Gone<DiamondShopBox>();

        GameHost.Shown<AddFiveStep>();
        Assert.Equal(0, lc.level.moves);
        Assert.Equal(LevelPlayStep.Ended, lc.PlayStep);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 32: a new player's level 1 opens with the swap guide: another swap is refused, a tap on the locked spoon picks
    // nothing and leaves the guide's cells lit, the guided swap passes the tutorial, and after a restart level 1 opens
    // without it.
    [Fact]
    public void TheSwapGuideRefusesOtherSwapsAndIsNotShownAgain()
    {
        GameHost.Launch();
        LevelController lc = PlayLevel1();
        List<CellModel> guided = QuabeRex.Singleton<TutorManager>.Instance.CtrlList;
        SwapablePair other = Engine.Instance.GetAllSwapablePairs(lc.level.currentGrid.activeRange)
            .First(p => !guided.Contains(p.activeCell) && !guided.Contains(p.passiveCell));

        SwapByInput(lc, other.activeCell, other.passiveCell);
        Assert.Equal(20, lc.level.moves);
        GameHost.Click("Props/Spoon");
        Assert.Equal(PropsType.None, lc.SelectedProp);
        Assert.True(lc.gridMaskForUseProp.gameObject.activeSelf);
        GuidedSwapByInput(lc);
        Assert.False(TutorManager.isTutorAct());
        Assert.True(GameManager.Instance.User.IsTutorPassed(1));
        Assert.True(EngineLoop.RunUntil(() => Engine.Instance.isStable, 300));
        EngineLoop.Quit();
        GameHost.Relaunch();
        PlayLevel1();
        EngineLoop.Run(30);

        Assert.False(TutorManager.isTutorAct());
        Assert.Empty(QuabeRex.Singleton<TutorManager>.Instance.CtrlList);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Job 9: the map's bonus bird (a flamingo, as the cheat assigns it) opens bonus level 100001; winning it gives no
    // star but the level's coins and the flamingo's reward (100 coins and a striped candy), and the bird flies off.
    [Fact]
    public void TheBonusBirdOpensItsLevelAndWinningItPaysTheBirdsReward()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        BonusDataManager.Instance.Cheat_ASSIGN_BIRD_TYPE("Flamingo");
        EngineLoop.Run(2);
        MapBird bird = Object.FindObjectsOfType<MapBird>().Single(b => b.MapAnimalGenerateSource == MapAnimalGenerateSource.BonusLevel);
        int stars = user.StarInfo.Star, cash = user.Cash, stripes = user.GetStartProp(StartPropType.Stripe, false);

        GameHost.Click(bird.gameObject);
        Assert.Equal(100001, LevelStart.LevelId);
        GameHost.Click("LevelStart/Play");
        Assert.True(EngineLoop.RunUntil(() => LevelController.Current != null && LevelController.Current.PlayStep == LevelPlayStep.Playing
            && !LoadingTips.Instance.gameObject.activeSelf, 900));
        LevelController lc = LevelController.Current;
        Assert.Equal(100001, lc.conf.id);
        foreach (TargetModel target in lc.level.targets)
            target.SetCheatWin();
        SwapablePair pair = Engine.Instance.GetAllSwapablePairs(lc.level.currentGrid.activeRange).First();
        SwapByInput(lc, pair.activeCell, pair.passiveCell);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UILevelReward>() != null, 1500));
        int coins = LevelTopBar.Current.CoinReward;
        EngineLoop.RunSeconds(4);
        GameHost.Click(Object.FindObjectOfType<UILevelReward>().gameObject);
        Assert.True(EngineLoop.RunUntil(BackOnTheMap, 6000));

        Assert.True(EngineLoop.RunUntil(() => user.Cash == cash + coins + 100, 600));
        Assert.Equal(stars, user.StarInfo.Star);
        Assert.Equal(stripes + 1, user.GetStartProp(StartPropType.Stripe, false));
        Assert.True(EngineLoop.RunUntil(() => !Object.FindObjectsOfType<MapBird>().Any(b => b.MapAnimalGenerateSource == MapAnimalGenerateSource.BonusLevel), 3000));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // After winning the last shipped level (8), the map's play button offers level 8 again, never a level that isn't
    // there, and it loads and plays.
    [Fact]
    public void AfterTheLastLevelPlayOffersTheLastLevelAgain()
    {
        GameHost.Launch();
        GameManager.Instance.User.LevelStatus.Reset(8);
        EventTests.WinTheNextLevel();
        Assert.Equal(8, GameManager.Instance.User.CurrMaxLevel);

        GameHost.Click("Play");
        Assert.Equal(8, LevelStart.LevelId);
        GameHost.Click("LevelStart/Play");
        Assert.True(EngineLoop.RunUntil(() => LevelController.Current != null && LevelController.Current.PlayStep == LevelPlayStep.Playing
            && !LoadingTips.Instance.gameObject.activeSelf, 900));
        Assert.Equal(8, LevelController.Current.conf.id);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
