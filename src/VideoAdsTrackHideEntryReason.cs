/// <summary>
/// Why a video ad entry is hidden: readiness, network, device, limits, countdown, closing or
/// payment; None gives no reason.
/// </summary>
public enum VideoAdsTrackHideEntryReason
{
    None,
    NotReady,
    AdsNotOpen,
    IsLowMemoryDevice,
    NetworkNotReachable,
    Countdown,
    LevelNotEnough,
    Closed,
    HasPaid,
    InstallDayLimit,
    GlobalCountEnough,
    CountEnough,
    AllTaskComplete,
    TaskAnimationBlock,
    AddFiveNotFirstTime,
}
