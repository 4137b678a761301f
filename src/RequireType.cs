/// <summary>
/// Four values; PreParationWindow is pinned to 0 and the rest follow as 1 to 3.
/// </summary>
public enum RequireType
{
    PreParationWindow = 0,
    LevelTopBar,
    LevelAddFive,
    LevelFailed,
}
