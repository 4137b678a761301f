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

    // Job 36: a shipped level opens in the editor, a cell is painted by a click, the level is saved and test-played,
    // and the way back from the level reopens it from its file.
    [Fact]
    public void TheEditorPaintsALevelSavesItTestPlaysItAndReadsItBack()
    {
        GameHost.Launch();
        GameManager.Instance.GotoLevelEditorScene(1);
        Assert.True(EngineLoop.RunUntil(EditorIsOpen, 600));
        EngineLoop.Run(2);
        LEGrid grid = LevelEditorController.current.grid;
        Assert.Equal(7, grid.model.rowSpan);
        Assert.Equal(ElementType.Jelly, grid.GetCell(3, 4).GetProperty<LEElement>().type);

        OperationManager.Current.SelectBrush<LEElement>().SetData(ElementType.CupCake, 0, ElementColor.None, 2);
        GameHost.Click(grid.GetCell(3, 4).gameObject);
        Assert.Equal(ElementType.CupCake, grid.GetCell(3, 4).GetProperty<LEElement>().type);
        Assert.Equal(ElementType.Jelly, grid.GetCell(3, 3).GetProperty<LEElement>().type);
        LevelEditorController.current.TestLevel();

        string file = Path.Combine(Application.persistentDataPath, "LevelEditor/Versions/Current/Levels/1.conf");
        MTJSONObject savedCell = MTJSON.Deserialize(File.ReadAllText(file))["seeds"][0]["grids"][0]["cells"][3 * 7 + 4];
        Assert.Equal((int)ElementType.CupCake, savedCell["element"]["type"].i);
        Assert.Equal(2, savedCell["element"]["hp"].i);
        Assert.True(File.Exists(Path.ChangeExtension(file, ".meta")));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene", 600));
        GameManager.Instance.GotoMapScene();
        Assert.True(EngineLoop.RunUntil(EditorIsOpen, 600));
        EngineLoop.Run(2);
        Assert.Null(LevelEditorController.testLevelConf);
        Assert.Equal(ElementType.CupCake, LevelEditorController.current.grid.GetCell(3, 4).GetProperty<LEElement>().type);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
