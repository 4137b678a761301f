/// <summary>
/// The game's scenes; each name is the scene's name.
/// </summary>
public enum SceneType
{
    LauncherScene,
    LoadingScene,
    MapScene,
    LevelScene,
    LevelEditorScene,
}
