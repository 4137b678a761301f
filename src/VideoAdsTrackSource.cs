/// <summary>
/// Where a video ad is offered: add five, building speed-up, win coins, energy.
/// </summary>
public enum VideoAdsTrackSource
{
    AddFive,
    BuildingSpeedUp,
    LevelWinCoins,
    Energy,
}
