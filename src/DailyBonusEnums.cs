/// <summary>
/// Holds a static array of two file names, DailyBonusFixed and DailyBonusCycle.
/// </summary>
public static class DailyBonusEnums
{
    public static readonly string[] fileNames = new string[] {
        "DailyBonusFixed",
        "DailyBonusCycle",
    };
}
