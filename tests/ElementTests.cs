using System.Collections.Generic;
using System.Text;
using QuabeRex.Utils;
using UnityEngine;
using Xunit;

// The special pieces' rules, on a 6x6 test level played through the real engine from the map, as the level editor's
// test play starts one (GameManager.TestLevelSeed).
public class ElementTests
{
    const int N = 6;

    // The board: "row,col" -> an element's JSON; every other cell a jelly coloured so that no match stands ready (along
    // a row two colours alternate, down a column four follow each other). Row 0 is the bottom; the top row makes jellies.
    static LevelController Play(Dictionary<string, string> pieces, Dictionary<string, string> cellExtras = null,
        string targets = "{\"type\":3,\"subType\":1,\"color\":1,\"num\":99}", string gridExtra = "")
    {
        GameHost.Launch();
        StringBuilder cells = new StringBuilder();
        for (int r = 0; r < N; r++)
            for (int c = 0; c < N; c++)
            {
                string e;
                if (!pieces.TryGetValue(r + "," + c, out e))
                    e = "{\"type\":1,\"color\":" + ((r + 2 * c) % 4 + 1) + "}";
                string extra;
                if (cellExtras == null || !cellExtras.TryGetValue(r + "," + c, out extra))
                    extra = "";
                cells.Append((cells.Length > 0 ? "," : "") + "{\"element\":" + e + (r == N - 1 ? ",\"generatorId\":1" : "") + extra + "}");
            }
        string level = "{\"id\":9001,\"moves\":30,\"targets\":[" + targets + "],\"seeds\":[{\"id\":0,"
            + "\"grids\":[{\"id\":0,\"startRow\":0,\"startCol\":0,\"rowSpan\":" + N + ",\"colSpan\":" + N + gridExtra + ",\"cells\":[" + cells + "]}],"
            + "\"generators\":[{\"id\":1,\"elements\":[{\"type\":1,\"weight\":1}]}],\"levelGenerator\":{\"colorWeight\":[1,1,1,1,0,0,0,0,0,0,0]}}]}";
        GameManager.Instance.TestLevelSeed(9001, 0, MTJSON.Deserialize(level));
        Assert.True(EngineLoop.RunUntil(() => LevelController.Current != null && LevelController.Current.PlayStep == LevelPlayStep.Playing
            && Engine.Instance.isStable, 600));
        return LevelController.Current;
    }

    // Yellow (4) stands at (1,1) and (1,3); (2,2) is made yellow, so swapping (2,2) down makes a row of three yellows on
    // row 1, beside the piece at (0,2).
    static Dictionary<string, string> YellowRowOver(string bottomPiece)
    {
        return new Dictionary<string, string> { { "2,2", "{\"type\":1,\"color\":4}" }, { "0,2", bottomPiece } };
    }

    static CellModel Cell(LevelController lc, int r, int c)
    {
        return lc.level.currentGrid.GetCellAt(r, c);
    }

    static void SwapTheYellowDown(LevelController lc)
    {
        Assert.True(lc.TrySwap(Cell(lc, 2, 2), Cell(lc, 1, 2)));
        Assert.True(EngineLoop.RunUntil(() => Engine.Instance.isStable, 900));
        Assert.Equal(29, lc.level.moves);
    }

    // A fixed piece loses one hp to a match beside it (a lamp starts full, whatever hp the level gives; a table on its
    // last hp breaks and leaves its cell), and a trigger piece counts down instead.
    [Theory]
    [InlineData(ElementType.Lamp, 1, 1, 0)]
    [InlineData(ElementType.Table, 1, 1, 0)]
    [InlineData(ElementType.JamJar, 3, 0, 1)]
    public void AMatchBesideWearsADefenceDown(ElementType type, int hp, int worn, int countedDown)
    {
        LevelController lc = Play(YellowRowOver("{\"type\":" + (int)type + ",\"hp\":" + hp + "}"));
        ElementModel piece = Cell(lc, 0, 2).element;
        Assert.True(!piece.isMovable && !piece.isSwappable && !piece.isMatchElement && piece.isSideElimByMatch);
        int before = piece.hp, cd = piece.triggerCD;

        SwapTheYellowDown(lc);

        Assert.Equal(before - worn, piece.hp);
        Assert.Equal(cd - countedDown, piece.triggerCD);
        Assert.Equal(piece.hp == 0, piece.isDead);
        Assert.Equal(!piece.isDead, ReferenceEquals(piece, Cell(lc, 0, 2).element));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A key matched in the row opens the board's door, wherever it stands.
    [Fact]
    public void AMatchedKeyOpensTheDoor()
    {
        Dictionary<string, string> pieces = YellowRowOver("{\"type\":1,\"color\":1}");
        pieces["1,1"] = "{\"type\":34,\"color\":4}";
        pieces["4,4"] = "{\"type\":33,\"hp\":4}";
        LevelController lc = Play(pieces);
        ElementModel door = Cell(lc, 4, 4).element;
        Assert.Single(lc.currGridView.model.doorsSorted);

        SwapTheYellowDown(lc);

        Assert.True(door.isDead);
        Assert.Empty(lc.currGridView.model.doorsSorted);
        Assert.NotEqual(ElementType.Door, Cell(lc, 4, 4).element.type);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A honey jar beside a match breaks and spreads honey over the cells around it.
    [Fact]
    public void AHoneyJarBreaksAndSplashesHoney()
    {
        LevelController lc = Play(YellowRowOver("{\"type\":5}"));
        ElementModel jar = Cell(lc, 0, 2).element;

        SwapTheYellowDown(lc);

        Assert.True(jar.isDead);
        int honey = 0;
        for (int r = 0; r <= 1; r++)
            for (int c = 1; c <= 3; c++)
                if (Cell(lc, r, c).addition != null && Cell(lc, r, c).addition.type == AdditionType.Honey)
                    honey++;
        Assert.Equal(6, honey);
        Assert.Empty(EngineLoop.Exceptions);
    }

    static string Label(int target)
    {
        return HostInput.Find("require" + target + "/numLabel").GetComponent<UnityEngine.UI.Text>().text;
    }

    // The yellow row over ice layers, one of them under jam: the three layers are crushed and the jam spreads to the two
    // other matched cells; the top bar counts both targets down (the fourth layer, at (4,4), stays).
    [Fact]
    public void CrushedIceAndSpreadJamCountDownOnTheTopBar()
    {
        const string ice = ",\"addition\":{\"type\":1,\"hp\":1}";
        Dictionary<string, string> extras = new Dictionary<string, string>
            { { "1,1", ice + ",\"Jam\":true" }, { "1,2", ice }, { "1,3", ice }, { "4,4", ice } };
        LevelController lc = Play(YellowRowOver("{\"type\":1,\"color\":1}"), extras, "{\"type\":2,\"subType\":1},{\"type\":7}");
        Assert.Equal("4", Label(0));
        int jamLeft = lc.level.targets[1].GetRemainNum();
        Assert.Equal(jamLeft.ToString(), Label(1));

        SwapTheYellowDown(lc);
        EngineLoop.RunSeconds(1);

        Assert.Equal("1", Label(0));
        Assert.Equal((jamLeft - 2).ToString(), Label(1));
        Assert.Equal(jamLeft - 2, lc.level.targets[1].GetRemainNum());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // The 6-column board is wider than the camera shows at one unit a cell: it is made smaller so that the whole of it,
    // its edge cells' halves included, lies on the screen; the ice under a piece and an effect shown on that cell stand
    // where the piece stands.
    [Fact]
    public void TheWholeBoardIsOnScreenAndEachLayerOfACellStandsAtIt()
    {
        LevelController lc = Play(new Dictionary<string, string>(), new Dictionary<string, string> { { "0,5", ",\"addition\":{\"type\":1,\"hp\":1}" } },
            "{\"type\":2,\"subType\":1}");
        Vector2 corner = HostInput.ScreenPosition(lc.GetElementView(0, 5).gameObject);
        Vector2 opposite = HostInput.ScreenPosition(lc.GetElementView(N - 1, 0).gameObject);
        float half = (corner.x - opposite.x) / (N - 1) / 2f;
        Assert.InRange(opposite.x - half, -0.5f, Screen.width + 0.5f);
        Assert.InRange(corner.x + half, -0.5f, Screen.width + 0.5f);
        Assert.InRange(corner.y - half, -0.5f, Screen.height + 0.5f);
        Assert.InRange(opposite.y + half, -0.5f, Screen.height + 0.5f);

        GameObject ice = lc.currGridView.GetHolder(GridHolderType.Addition).GetChild(0).gameObject;
        GameObject effect = EffectController.Current.ShowEffectAndDestroy("Level/Effect/HoneyExplode", 0, 5);
        Assert.True(Vector2.Distance(corner, HostInput.ScreenPosition(ice)) < 0.5f);
        Assert.True(Vector2.Distance(corner, HostInput.ScreenPosition(effect)) < 0.5f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A fish swapped with a horizontal striped candy: both go, and the two fish carry the stripe, each firing a row.
    [Fact]
    public void AFishSwappedWithAStripedCandyFiresBoth()
    {
        Dictionary<string, string> pieces = new Dictionary<string, string>
            { { "2,2", "{\"type\":102,\"color\":2}" }, { "2,3", "{\"type\":2,\"subType\":1,\"color\":3}" } };
        LevelController lc = Play(pieces);
        ElementModel fish = Cell(lc, 2, 2).element, striped = Cell(lc, 2, 3).element;

        Assert.True(lc.TrySwap(Cell(lc, 2, 2), Cell(lc, 2, 3)));
        Assert.True(EngineLoop.RunUntil(() => Engine.Instance.isStable, 1800));

        Assert.Equal(29, lc.level.moves);
        Assert.True(fish.isDead && striped.isDead);
        // Two rows of six, a third of them red (colour 1), all cleared by the striped fish.
        Assert.True(lc.level.targets[0].numElim >= 4, "reds cleared: " + lc.level.targets[0].numElim);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Column 2 matched from below, up to a lollipop that nothing passes, with lollipops beside it: only the cup cakes
    // beside the top lollipop could slide in, but they are heavy and (2,2) is a fill cell, so the column stays empty.
    [Fact]
    public void AHeavyPieceNeverSlidesIntoAFillCell()
    {
        Dictionary<string, string> pieces = new Dictionary<string, string>
        {
            { "3,2", "{\"type\":111}" }, { "3,1", "{\"type\":3}" }, { "3,3", "{\"type\":3}" },
            { "1,1", "{\"type\":111}" }, { "1,3", "{\"type\":111}" }, { "2,1", "{\"type\":111}" }, { "2,3", "{\"type\":111}" },
            { "1,2", "{\"type\":1,\"color\":2}" }, { "2,2", "{\"type\":1,\"color\":2}" }, { "0,3", "{\"type\":1,\"color\":2}" },
        };
        LevelController lc = Play(pieces, new Dictionary<string, string> { { "2,2", ",\"isFill\":true" } });
        ElementModel left = Cell(lc, 3, 1).element, right = Cell(lc, 3, 3).element;
        Assert.True(left.isHeavy && right.isHeavy);

        Assert.True(lc.TrySwap(Cell(lc, 0, 3), Cell(lc, 0, 2)));
        Assert.True(EngineLoop.RunUntil(() => Engine.Instance.isStable, 900));

        Assert.Same(left, Cell(lc, 3, 1).element);
        Assert.Same(right, Cell(lc, 3, 3).element);
        for (int r = 0; r <= 2; r++)
            Assert.Null(Cell(lc, r, 2).element);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Every cell under the top row already wrapped in a bubble: a match in the top row readies the nozzle below it, which
    // finds nothing left to wrap and waits for its next countdown.
    [Fact]
    public void AReadyBubbleNozzleWithNothingToWrapWaitsAgain()
    {
        Dictionary<string, string> pieces = new Dictionary<string, string> { { "4,1", "{\"type\":9,\"hp\":1}" } };
        string[] top = { "1", "1", "2", "1", "3", "4" };
        Dictionary<string, string> extras = new Dictionary<string, string>();
        for (int c = 0; c < N; c++)
        {
            pieces["5," + c] = "{\"type\":1,\"color\":" + top[c] + "}";
            for (int r = 0; r < N - 1; r++)
                if (r != 4 || c != 1)
                    extras[r + "," + c] = ",\"obstacle\":{\"type\":2,\"hp\":1}";
        }
        LevelController lc = Play(pieces, extras);
        ElementModel nozzle = Cell(lc, 4, 1).element;

        Assert.True(lc.TrySwap(Cell(lc, 5, 2), Cell(lc, 5, 3)));
        Assert.True(EngineLoop.RunUntil(() => Engine.Instance.isStable, 900));

        Assert.Equal(29, lc.level.moves);
        Assert.Equal(nozzle.maxHp, nozzle.triggerCD);
        Assert.True(Cell(lc, 0, 0).HasBubble && Cell(lc, 4, 0).HasBubble);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A fly mob in column 5 and the one purple jelly on the board straight above or below it: when the swap round ends
    // the mob flies there along the up or down path, eats the jelly and takes its place.
    [Theory]
    [InlineData(1, 4, "FlyMob_path_u")]
    [InlineData(4, 1, "FlyMob_path_d")]
    public void AFlyMobFliesToAJellyOfItsColourAtTheRoundEnd(int mobRow, int jellyRow, string path)
    {
        Dictionary<string, string> pieces = YellowRowOver("{\"type\":1,\"color\":1}");
        pieces[mobRow + ",5"] = "{\"type\":105,\"color\":5,\"hp\":2}";
        pieces[jellyRow + ",5"] = "{\"type\":1,\"color\":5}";
        LevelController lc = Play(pieces);
        ElementModel mob = Cell(lc, mobRow, 5).element, jelly = Cell(lc, jellyRow, 5).element;

        Assert.True(lc.TrySwap(Cell(lc, 2, 2), Cell(lc, 1, 2)));
        iTweenEvent flight = null;
        Assert.True(EngineLoop.RunUntil(() => (flight = System.Array.Find(EffectController.Current.gridEffectsHolder.GetComponentsInChildren<iTweenEvent>(),
            e => e.Values.ContainsKey("path"))) != null, 900));
        Assert.Equal(path, flight.Values["path"]);
        Assert.True(EngineLoop.RunUntil(() => Engine.Instance.isStable, 900));

        Assert.True(jelly.isDead);
        Assert.False(mob.isDead);
        Assert.NotEqual(mobRow, mob.row);
        Assert.Same(mob, Cell(lc, mob.row, 5).element);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A level asking for a purple fly mob queues one off the board; with a free slot it launches at the round end into
    // the one purple jelly, which it takes the place of, shown there.
    [Fact]
    public void AQueuedFlyMobLaunchesIntoAJellyOfItsColour()
    {
        Dictionary<string, string> pieces = YellowRowOver("{\"type\":1,\"color\":1}");
        pieces["4,5"] = "{\"type\":1,\"color\":5}";
        LevelController lc = Play(pieces, null, "{\"type\":3,\"subType\":1,\"color\":1,\"num\":99},{\"type\":3,\"subType\":105,\"color\":5,\"num\":1}",
            ",\"maxActiveFlyMobNum\":1");
        ElementModel jelly = Cell(lc, 4, 5).element, mob = Assert.Single(Engine.Instance.alternateFlyMobs);

        SwapTheYellowDown(lc);

        Assert.True(jelly.isDead);
        Assert.Empty(Engine.Instance.alternateFlyMobs);
        Assert.Same(mob, Cell(lc, 4, 5).element);
        Assert.NotNull(lc.currGridView.GetElement(mob));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
