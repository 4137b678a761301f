/*
 * Tests the loading of packed config data. A helper starts a clean host, subscribes to
 * GameConfig's LoadComplete, calls Load and runs engine frames until the event has fired. The
 * tests then check the values each config's Init reads after a full launch, the error log and null
 * returned for an unknown name, a level's seeds parsed into grids, and a grid that reads back the
 * same after being written out.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;
using Xunit;

public class GameConfigTests
{
    static GameConfig LoadConfigs()
    {
        GameHost.Start();
        bool loaded = false;
        GameConfig gc = GameConfig.Instance;
        // The handler is attached before Load so that completion is seen whether it fires inside
        // Load or in a later frame.
        gc.LoadComplete += () => loaded = true;
        gc.Load();
        EngineLoop.Run(5);
        Assert.True(loaded);
        return gc;
    }

    [Fact]
    public void TheLaunchLoadsThePackedConfigsAndEveryInitReadsThem()
    {
        // GameManager.Launch: GameConfig.Load, then on LoadComplete OnConfigsLoaded runs every config's Init.
        GameHost.Launch();
        GameConfig gc = GameConfig.Instance;
        Assert.Empty(EngineLoop.Exceptions);

        Assert.Equal(500, CommonConfig.initCash);
        Assert.Equal(5, CommonConfig.energyMax);
        LevelConfig level1 = gc.GetLevel(1);
        Assert.Equal(20, level1.moves);
        TargetConfig target = Assert.Single(level1.targets);
        Assert.Equal(ElementColor.Red, target.color);
        Assert.Equal(12, target.num);
        Assert.Equal(2, gc.GetLevel(2).targets.Count);
        Assert.Equal("Spoon", LangConfig.Current.GetLangByKey("gameProp.name.Spoon"));
        LangConfig.Current.CurLangCode = "ar";
        Assert.Equal("الملعقة", LangConfig.Current.GetLangByKey("gameProp.name.Spoon"));
        Assert.Equal(200, PropConfig.Current.GetPropPayItem(2, 2).price);
        Assert.Equal("T_DoorwayRepairDoor", CharacterInfoConfig.Current.characterList[0].taskId);
    }

    [Fact]
    public void ANameThatIsNotPackedLogsAndGivesNull()
    {
        GameConfig gc = LoadConfigs();
        var errors = new List<string>();
        // The listener is added after loading, so it collects only errors raised by the GetConfig
        // call below.
        Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };

        Assert.Null(gc.GetConfig("no_such_config"));
        Assert.Contains(errors, e => e.Contains("Config no_such_config not exist"));
    }

    [Fact]
    public void ALevelsSeedsParseThroughSetSeeds()
    {
        GameConfig gc = LoadConfigs();
        // LoadConfigs runs no config's Init, so the level set and the levels are set up here by
        // hand before GetLevel.
        LevelSetConfig.Current.Init();
        gc.ParseLevels(gc.GetConfig("levels"));
        LevelConfig level3 = gc.GetLevel(3);

        // Level 3's seeds come from a separately packed config, seeds_3, under its "seeds" list.
        level3.SetSeeds(gc.GetConfig("seeds_3").dict["seeds"].list);

        GridConfig grid = Assert.Single(level3.seeds).grids[0];
        Assert.Equal(9, grid.rowSpan);
        Assert.Equal(9, grid.colSpan);
        int ice = 0;
        // Grid holes are null cells, so they are skipped when counting cells that carry an
        // addition.
        foreach (var row in grid.cells)
            foreach (var cell in row)
                if (cell != null && cell.addition != null) ice++;
        Assert.Equal(25, ice);
    }

    // A grid written by GetJsonData reads back the same: a disabled cell with no camera target stays disabled.
    [Fact]
    public void AGridWrittenBackKeepsADisabledCell()
    {
        var json = MTJSON.Deserialize("{\"id\": 0, \"startRow\": 0, \"startCol\": 0, \"rowSpan\": 1, \"colSpan\": 1, \"cells\": [{\"enable\": false}]}");
        GridConfig grid = new GridConfig(new GridConfig(json.dict).GetJsonData().dict);
        Assert.False(grid.cells[0][0].enable);
    }
}
