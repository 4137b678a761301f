/// <summary>
/// The four states of a ban check: not checking, checking, pass and ban.
/// </summary>
public enum BanCheckerCheckStatus
{
    NotChecking,
    Checking,
    Pass,
    Ban,
}
