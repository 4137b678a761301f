/// <summary>
/// Holds a static array with one file name entry, IAP.
/// </summary>
public static class IAPEnums
{
    public static readonly string[] fileNames = new string[] {
        "IAP",
    };
}
