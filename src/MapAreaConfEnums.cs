/// <summary>
/// Holds a static array with one file name entry, AreaConfig.
/// </summary>
public static class MapAreaConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "AreaConfig",
    };
}
