/// <summary>
/// Holds a static array with one file name entry, GooglePlay.
/// </summary>
public static class AchievementEnums
{
    public static readonly string[] fileNames = new string[] {
        "GooglePlay",
    };
}
