/// <summary>
/// Holds a static array of five file names, starting with FeedbackLimit and ending with
/// EnterMapFeedbackConfig.
/// </summary>
public static class FeedbackEnums
{
    public static readonly string[] fileNames = new string[] {
        "FeedbackLimit",
        "CutsceneFinishFeedbackConfig",
        "LevelWinFeedbackConfig",
        "LevelFailedFeedbackConfig",
        "EnterMapFeedbackConfig",
    };
}
