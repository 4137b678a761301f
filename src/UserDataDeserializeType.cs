/// <summary>
/// How user data is read; UserSyncChooseBox reads the server's copy with ServerOverride.
/// </summary>
public enum UserDataDeserializeType
{
    Local,
    ServerOverride,
    whole,
}
