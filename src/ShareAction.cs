/// <summary>
/// Two values, Send as 0 and SendSucc as 1.
/// </summary>
public enum ShareAction
{
    Send,
    SendSucc,
}
