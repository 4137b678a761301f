/// <summary>
/// Holds a static array with one file name entry, LevelSetConf.
/// </summary>
public static class LevelSetConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "LevelSetConf",
    };
}
