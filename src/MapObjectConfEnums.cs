/// <summary>
/// Holds three file names: ObjectConfig, SkinConfig and SkinGroupConfig, statically.
/// </summary>
public static class MapObjectConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "ObjectConfig",
        "SkinConfig",
        "SkinGroupConfig",
    };
}
