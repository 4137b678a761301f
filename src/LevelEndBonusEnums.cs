/// <summary>
/// Holds a static array of two file names, LevelEndBonus and BirdsWeights.
/// </summary>
public static class LevelEndBonusEnums
{
    public static readonly string[] fileNames = new string[] {
        "LevelEndBonus",
        "BirdsWeights",
    };
}
