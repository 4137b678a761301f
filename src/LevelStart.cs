/// <summary>
/// The level start box; LevelId is the level it was last opened for.
/// </summary>
public class LevelStart : PopupPanel
{
    public static int LevelId;
}
