/// <summary>
/// Holds a static array with one file name entry, DiamondPay.
/// </summary>
public static class DiamondPayEnums
{
    public static readonly string[] fileNames = new string[] {
        "DiamondPay",
    };
}
