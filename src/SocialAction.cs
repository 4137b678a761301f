/// <summary>
/// Two social action kinds: a send, and a send that succeeded.
/// </summary>
public enum SocialAction
{
    Send,
    SendSucc,
}
