using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Job 7, the boosters: start props picked in the start box, props used in the level, bought with coins, and a prop's
// claim box on reaching its level.
public class BoosterTests
{
    // A player on the given level: the map's play button, the start box's slots, its play button, then the settled board.
    static LevelController PlayFromTheMap(int level, params string[] slots)
    {
        GameManager.Instance.User.LevelStatus.Reset(level);
        GameHost.Click("Play");
        Assert.Equal(level, LevelStart.LevelId);
        foreach (string slot in slots)
            GameHost.Click(slot);
        GameHost.Click("LevelStart/Play");
        Assert.True(EngineLoop.RunUntil(() => LevelController.Current != null && LevelController.Current.PlayStep == LevelPlayStep.Playing
            && !LoadingTips.Instance.gameObject.activeSelf && Engine.Instance.isStable, 600));
        return LevelController.Current;
    }

    static IEnumerable<ElementModel> Pieces(LevelController lc)
    {
        return lc.level.currentGrid.cells.SelectMany(r => r).Where(c => c != null && c.element != null).Select(c => c.element);
    }

    static string Stock(string prop)
    {
        return HostInput.Find("Props/" + prop).GetComponent<LevelPropButton>().numLabel.text;
    }

    // The names of a start box slot's parts shown, in order.
    static string[] ShownParts(string slot)
    {
        return HostInput.Find(slot).GetComponentsInChildren<Transform>(false).Skip(1).Select(t => t.name).ToArray();
    }

    // A new player holds 3 striped candies, unlocked from level 6: on level 7 the firework's slot (locked until level
    // 30) picks nothing, the stripe's does; the level opens with one striped candy on the board and 2 left.
    [Fact]
    public void AStartPropPickedInTheStartBoxIsOnTheBoardAsTheLevelOpens()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        Assert.Equal(3, user.GetStartProp(StartPropType.Stripe, true));

        LevelController lc = PlayFromTheMap(7, "Props/Fire", "Props/Stripe");

        Assert.Equal(2, user.GetStartProp(StartPropType.Stripe, true));
        Assert.Equal(1, Pieces(lc).Count(e => e.isStripedBomb));
        Assert.Empty(GameManager.Instance.SelectedStartPropDict);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // On level 7 the start box's slot of the firework (locked until level 30) shows its lock alone; the stripe's shows
    // its picture and count.
    [Fact]
    public void ALockedStartPropsSlotShowsItsLockAlone()
    {
        GameHost.Launch();
        GameManager.Instance.User.LevelStatus.Reset(7);
        GameHost.Click("Play");

        Assert.Equal(new[] { "lockedView" }, ShownParts("Props/Fire"));
        Assert.Equal(new[] { "unlockedView", "itemRender", "numView", "numLabel" }, ShownParts("Props/Stripe"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // On level 8 the spoon's button picks it and a tapped piece is cleared without a move; the +5 moves, none held,
    // opens the buy box, is bought for its 900 coins and, tapped again, adds five moves.
    [Fact]
    public void TheSpoonClearsATappedPieceAndFiveMovesAreBoughtWithCoins()
    {
        GameHost.Launch();
        UserModel user = GameManager.Instance.User;
        user.AddCash(1000, TrackGotSource.Cheat);
        int cash = user.Cash;
        LevelController lc = PlayFromTheMap(8);
        int moves = lc.level.moves;
        Assert.Equal("3", Stock("Spoon"));

        GameHost.Click("Props/Spoon");
        Assert.Equal(PropsType.Spoon, lc.SelectedProp);
        CellModel cell = lc.level.currentGrid.cells.SelectMany(r => r).First(c => c != null && c.element != null
            && c.element.isMatchElement && c.CanUseProp(PropsType.Spoon));
        ElementModel hit = cell.element;
        GameObject view = lc.currGridView.GetElement(hit).gameObject;
        HostInput.Down(view);
        HostInput.Up(view);
        Assert.True(EngineLoop.RunUntil(() => Engine.Instance.isStable, 600));
        Assert.NotSame(hit, cell.element);
        Assert.Equal("2", Stock("Spoon"));
        Assert.Equal(PropsType.None, lc.SelectedProp);
        Assert.Equal(moves, lc.level.moves);

        GameHost.Click("Props/Add5Moves");
        GameHost.Shown<PropBuyBox>();
        GameHost.Click("Buy");
        GameHost.Gone<PropBuyBox>();
        Assert.Equal(cash - 900, user.Cash);
        GameHost.Click("Props/Add5Moves");

        Assert.Equal(moves + 5, lc.level.moves);
        Assert.Equal((moves + 5).ToString(), LevelTopBar.Current.movesNum.text);
        Assert.Equal(0, user.GetProp(PropsType.Add5Moves, true));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Winning the level before a prop's unlock level reaches it: back on the map its claim box shows, and its Claim
    // leaves the player the box's count, whether a new player's stock held it already, hidden while locked (the
    // spoon), or not (the cross); the box does not show again on the next start, where the level's button offers them.
    [Theory]
    [InlineData(7, PropsType.Spoon, 3)]
    [InlineData(5, PropsType.Cross, 2)]
    public void APropsClaimBoxGivesItsCountOnceOnReachingItsLevel(int won, PropsType prop, int count)
    {
        GameHost.Launch();
        LevelController lc = PlayFromTheMap(won);
        foreach (TargetModel target in lc.level.targets)
            target.SetCheatWin();
        SwapablePair pair = Engine.Instance.GetAllSwapablePairs(lc.level.currentGrid.activeRange).First();
        Assert.True(lc.TrySwap(pair.activeCell, pair.passiveCell));
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<UILevelReward>() != null, 1500));
        EngineLoop.RunSeconds(4);
        GameHost.Click(Object.FindObjectOfType<UILevelReward>().gameObject);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PropClaimBox>() != null, 3000));

        Assert.Equal("x" + count, GameHost.Shown<PropClaimBox>().numText.text);
        Assert.Equal(won + 1, GameManager.Instance.User.LevelStatus.Level);
        GameHost.Click("Claim");
        GameHost.Gone<PropClaimBox>();
        EngineLoop.Quit();
        GameHost.Relaunch();
        EngineLoop.Run(60);

        Assert.Null(Object.FindObjectOfType<PropClaimBox>());
        PlayFromTheMap(won + 1);
        Assert.Equal(count.ToString(), Stock(prop.ToString()));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
