/// <summary>
/// Holds three file names: MapPointConfig, TalkConfig and ClickFeedbackConfig, statically.
/// </summary>
public static class MapPointConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "MapPointConfig",
        "TalkConfig",
        "ClickFeedbackConfig",
    };
}
