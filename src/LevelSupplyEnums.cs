/// <summary>
/// Holds a static array with one file name entry, LevelSupply.
/// </summary>
public static class LevelSupplyEnums
{
    public static readonly string[] fileNames = new string[] {
        "LevelSupply",
    };
}
