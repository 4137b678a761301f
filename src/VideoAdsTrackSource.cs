public enum VideoAdsTrackSource
{
    AddFive,
    BuildingSpeedUp,
}
