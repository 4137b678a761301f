/// <summary>
/// Holds a static array with one file name entry, CommonConf.
/// </summary>
public static class CommonConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "CommonConf",
    };
}
