using System;
using System.IO;
using System.Linq;
using LevelEditor;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The level editor, as the cheat panel opens it (its authorization never passes here, so the test begins behind it).
public class LevelEditorTests
{
    static bool EditorIsOpen()
    {
        return SceneManager.GetActiveScene().name == "LevelEditorScene" && LevelEditorController.current != null
            && LevelEditorController.current.grid.model != null;
    }

    // Job 36: the level editor is out of reach without the cheat authorization; behind it, the overlay's button opens
    // the editor on a shipped level, the palette and a click paint a cell, Save writes the level, Test plays it, and
    // the overlay's button in the level reopens the editor on the saved file.
    [Fact]
    public void TheEditorPaintsALevelSavesItTestPlaysItAndReadsItBack()
    {
        GameHost.Launch();
        Assert.Null(HostInput.Find("Cheat/LevelEditor"));
        MetaTests.BehindTheCheck();
        GameHost.Click("Cheat/LevelEditor");
        Assert.True(EngineLoop.RunUntil(EditorIsOpen, 600));
        EngineLoop.Run(2);
        LEGrid grid = LevelEditorController.current.grid;
        Assert.Equal(7, grid.model.rowSpan);
        Assert.Equal(ElementType.Jelly, grid.GetCell(3, 4).GetProperty<LEElement>().type);

        GameHost.Click("Palette/CupCake");
        GameHost.Click(grid.GetCell(3, 4).gameObject);
        Assert.Equal(ElementType.CupCake, grid.GetCell(3, 4).GetProperty<LEElement>().type);
        Assert.Equal(ElementType.Jelly, grid.GetCell(3, 3).GetProperty<LEElement>().type);
        GameHost.Click("LevelEditorUI/Save");

        string file = Path.Combine(Application.persistentDataPath, "LevelEditor/Versions/Current/Levels/1.conf");
        MTJSONObject savedCell = MTJSON.Deserialize(File.ReadAllText(file))["seeds"][0]["grids"][0]["cells"][3 * 7 + 4];
        Assert.Equal((int)ElementType.CupCake, savedCell["element"]["type"].i);
        Assert.True(File.Exists(Path.ChangeExtension(file, ".meta")));
        GameHost.Click("LevelEditorUI/Test");
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene" && LevelController.Current != null, 600));
        Assert.Same(LevelEditorController.testLevelConf, LevelController.Current.conf);
        EngineLoop.Run(30);
        GameHost.Click("Cheat/LevelEditor");
        Assert.True(EngineLoop.RunUntil(EditorIsOpen, 600));
        EngineLoop.Run(2);
        Assert.Null(LevelEditorController.testLevelConf);
        Assert.Equal(ElementType.CupCake, LevelEditorController.current.grid.GetCell(3, 4).GetProperty<LEElement>().type);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Behind the check, the palette picks each cell property that LECellViewManager lists (the element through Jelly
    // and CupCake) and paints it on a cell, which Cells with Erase on then erases. A conveyor stroke and a teleporter
    // pair (the id view's 1, in, then 2, out) are saved, test-played and read back; the erased cell stays out.
    [Fact]
    public void ThePalettePaintsAConveyorAndTeleportersAndErasesACell()
    {
        GameHost.Launch();
        MetaTests.BehindTheCheck();
        GameHost.Click("Cheat/LevelEditor");
        Assert.True(EngineLoop.RunUntil(EditorIsOpen, 600));
        EngineLoop.Run(2);
        LEGrid grid = LevelEditorController.current.grid;
        foreach (Type type in LECellViewManager.Current.GetAllPropertyTypes().Where(t => t != typeof(LEElement)))
        {
            GameHost.Click("Palette/" + type.Name.Substring(2));
            GameHost.Click(grid.GetCell(5, 3).gameObject);
            Assert.True(grid.GetCell(5, 3).HasProperty(type));
        }
        GameHost.Click("Palette/Conveyor");
        GameObject start = grid.GetCell(3, 1).gameObject;
        float oneCell = HostInput.ScreenPosition(grid.GetCell(3, 2).gameObject).x - HostInput.ScreenPosition(start).x;
        HostInput.Down(start);
        foreach (float dx in new[] { 10f, oneCell, oneCell })
        {
            EngineLoop.Step();
            HostInput.Drag(start, new Vector2(dx, 0f));
        }
        EngineLoop.Step();
        HostInput.Up(start);
        EngineLoop.Run(10);
        GameHost.Click("Palette/Teleporter");
        GameHost.Click(grid.GetCell(0, 1).gameObject);
        InputField id = HostInput.Find("Properties/PropertyInputView/Input").GetComponent<InputField>();
        id.text = "2";
        id.onEndEdit.Invoke(id.text);
        GameHost.Click(grid.GetCell(6, 5).gameObject);
        GameHost.Click("Palette/Cells");
        GameHost.Click("Palette/Erase");
        GameHost.Click(grid.GetCell(5, 3).gameObject);
        GameHost.Click("Palette/Erase");
        Assert.Null(grid.GetCell(5, 3));
        GameHost.Click("LevelEditorUI/Save");

        MTJSONObject cells = MTJSON.Deserialize(File.ReadAllText(Path.Combine(Application.persistentDataPath, "LevelEditor/Versions/Current/Levels/1.conf")))["seeds"][0]["grids"][0]["cells"];
        Assert.Equal((int)Direction.Right, cells[3 * 7 + 3]["conveyor"]["outDirection"].i);
        Assert.Equal(1, cells[0 * 7 + 1]["teleId"].i);
        Assert.Equal(2, cells[6 * 7 + 5]["teleId"].i);
        Assert.True(cells[5 * 7 + 3].isNull);
        GameHost.Click("LevelEditorUI/Test");
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene" && LevelController.Current != null, 600));
        EngineLoop.Run(30);
        GridModel played = LevelController.Current.currGridView.model;
        Assert.NotNull(played.GetCellAt(3, 2).conveyor);
        Assert.Equal(1, played.GetCellAt(0, 1).teleporterId);
        Assert.Null(played.GetCellAt(5, 3));
        GameHost.Click("Cheat/LevelEditor");
        Assert.True(EngineLoop.RunUntil(EditorIsOpen, 600));
        EngineLoop.Run(2);
        grid = LevelEditorController.current.grid;
        Assert.Equal(Direction.Right, grid.GetCell(3, 1).GetProperty<LEConveyor>().outDirection);
        Assert.Equal(2, grid.GetCell(6, 5).GetProperty<LETeleporter>().id);
        Assert.True(grid.GetCell(5, 3).isDisable);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A saved level with a border between the cells of its top row: Cells with Erase on erases the bottom row, and after
    // two saves the file and the editor hold the border between those cells, now row 0.
    [Fact]
    public void SavesAfterTheBottomRowIsErasedKeepTheBorderBesideItsCells()
    {
        GameHost.Launch();
        MetaTests.BehindTheCheck();
        string file = Path.Combine(Application.persistentDataPath, "LevelEditor/Versions/Current/Levels/1.conf");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "{\"id\": 1, \"moves\": 20, \"targets\": [], \"seeds\": [{\"id\": 0, \"grids\": [{\"id\": 0, \"startRow\": 0, "
            + "\"startCol\": 0, \"rowSpan\": 2, \"colSpan\": 2, \"cells\": [{}, {}, {}, {}], \"borders\": {\"2\": {\"1\": {\"isSteady\": true}}}}]}]}");
        GameHost.Click("Cheat/LevelEditor");
        Assert.True(EngineLoop.RunUntil(EditorIsOpen, 600));
        EngineLoop.Run(2);
        LEGrid grid = LevelEditorController.current.grid;
        GameHost.Click("Palette/Cells");
        GameHost.Click("Palette/Erase");
        GameHost.Click(grid.GetCell(0, 0).gameObject);
        GameHost.Click(grid.GetCell(0, 1).gameObject);
        GameHost.Click("LevelEditorUI/Save");
        GameHost.Click("LevelEditorUI/Save");

        MTJSONObject saved = MTJSON.Deserialize(File.ReadAllText(file))["seeds"][0]["grids"][0];
        Assert.Equal(1, saved["rowSpan"].i);
        Assert.NotNull(saved["borders"]["0"]["1"]);
        Assert.NotNull(LevelEditorController.levelModel.gridModel.GetCellBorder(0, 1));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
