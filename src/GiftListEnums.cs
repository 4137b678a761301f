/// <summary>
/// Holds a static array with one file name entry, GiftList.
/// </summary>
public static class GiftListEnums
{
    public static readonly string[] fileNames = new string[] {
        "GiftList",
    };
}
