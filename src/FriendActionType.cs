/// <summary>
/// Friend actions numbered 0 to 3; None is the default.
/// </summary>
public enum FriendActionType{
None=0,
Send=1,
Accept=2,
Ask=3,
}
