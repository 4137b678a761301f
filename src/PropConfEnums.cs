/// <summary>
/// Holds a static array with one file name entry, PropConf.
/// </summary>
public static class PropConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "PropConf",
    };
}
