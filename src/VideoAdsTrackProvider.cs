/// <summary>
/// Video ad provider named in tracking; Applovin is its only value.
/// </summary>
public enum VideoAdsTrackProvider
{
    Applovin,
}
