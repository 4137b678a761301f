/// <summary>
/// Holds a static array with one file name entry, WishingTreeConf.
/// </summary>
public static class WishingTreeEnums
{
    public static readonly string[] fileNames = new string[] {
        "WishingTreeConf",
    };
}
