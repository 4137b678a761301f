/// <summary>
/// Holds a static array of two file names, TaskConfig and EventConfig.
/// </summary>
public static class MapTaskConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "TaskConfig",
        "EventConfig",
    };
}
