using QuabeRex;
using QuabeRex.Utils;

/// <summary>
/// Asks which data to keep when the server's copy of the user differs from this device's; the data
/// is the server's JSON.
/// </summary>
public class UserSyncChooseBox : PopupPanel
{
    /// <summary>
    /// Keeps this device's data: it is uploaded over the server's copy, as the next of the copy's sync number.
    /// </summary>
    public void OnLocal()
    {
        UserModel user = Singleton<GameManager>.Instance.User;
        MTJSONObject serverJson = TrackChoice(false);
        if (serverJson != null)
            user.SyncNum = serverJson.GetInt("syncNum", user.SyncNum);
        Singleton<GameManager>.Instance.MarkUserDataSyncIsDirty();
        PopupPanelManager.Current.HideBox(this);
    }

    /// <summary>
    /// Keeps the server's data: it is laid over this device's, whose next save then follows the copy's sync number.
    /// </summary>
    public void OnServer()
    {
        MTJSONObject serverJson = TrackChoice(true);
        if (serverJson != null)
            Singleton<GameManager>.Instance.User.DeserializeFromJson(serverJson, UserDataDeserializeType.ServerOverride);
        PopupPanelManager.Current.HideBox(this);
    }

    // Tracks the copy chosen, with both copies; returns the server's.
    private MTJSONObject TrackChoice(bool chooseServer)
    {
        MTJSONObject serverJson = _popupPanelAnimInfo.data as MTJSONObject;
        Tracker.Instance.TrackSyncChoose(chooseServer, Singleton<GameManager>.Instance.User.SerializeToJson(UserDataSerializeType.ServerFull).ToString(),
            serverJson == null ? string.Empty : serverJson.ToString());
        return serverJson;
    }
}
