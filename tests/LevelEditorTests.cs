using System.IO;
using LevelEditor;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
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
}
