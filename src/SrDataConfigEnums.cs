/// <summary>
/// Holds a static array with one file name entry, SRIAP.
/// </summary>
public static class SrDataConfigEnums
{
    public static readonly string[] fileNames = new string[] {
        "SRIAP",
    };
}
