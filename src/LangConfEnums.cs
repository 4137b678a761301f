/// <summary>
/// Holds a static array with one file name entry, langConf.
/// </summary>
public static class LangConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "langConf",
    };
}
