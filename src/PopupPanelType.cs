/// <summary>
/// Popup panel kinds: Default, plus Alert_ values that each name one alert.
/// </summary>
public enum PopupPanelType
{
    Default,
    Alert_CheatAuthChanged,
    Alert_DownloadFinishReloadMapScene,
    Alert_GroupIdChanged,
    Alert_RatingSendSucc,
    Alert_ResetUserData,
    Alert_ServerUrlChanged,
    Alert_UserDataDisSyncable,
    Alert_UserDataException,
    Alert_UserId,
}
