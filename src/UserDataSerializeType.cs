/// <summary>
/// How user data is written; UserSyncChooseBox tracks the local copy as ServerFull.
/// </summary>
public enum UserDataSerializeType
{
    Local,
    ServerFull,
    whole,
}
