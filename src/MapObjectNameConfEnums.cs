/// <summary>
/// Holds a static array with one file name entry, ObjectNameConfig.
/// </summary>
public static class MapObjectNameConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "ObjectNameConfig",
    };
}
