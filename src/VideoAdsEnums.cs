/// <summary>
/// Holds three file names: VideoAdsConfig and its _a and _b variants.
/// </summary>
public static class VideoAdsEnums
{
    public static readonly string[] fileNames = new string[] {
        "VideoAdsConfig",
        "VideoAdsConfig_a",
        "VideoAdsConfig_b",
    };
}
