/// <summary>
/// Where a social action started; SendMessageBox passes SocialPanel to both gift calls.
/// </summary>
public enum SocialTrackSource
{
    SettingPanel,
    SocialPanel,
}
