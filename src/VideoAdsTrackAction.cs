/// <summary>
/// Steps of a video ad: entry shown, hidden, clicked, played, failed, rewarded.
/// </summary>
public enum VideoAdsTrackAction
{
    ShowEntry,
    HideEntry,
    ClickEntry,
    BeginPlay,
    PlayComplete,
    PlayFailed,
    ClaimReward,
}
