/// <summary>
/// Holds a static array with one file name entry, Closeup.
/// </summary>
public static class MapCloseupConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "Closeup",
    };
}
