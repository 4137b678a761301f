/// <summary>
/// Small enums numbered implicitly from zero; each first member is the default, and reordering
/// renumbers later members.
/// </summary>
public enum AddFriendSource{
RandomVisitAddButton,
}
public enum AutoShowBoxType{
Notification,
FacebookConnect,
Evaluation,
}
public enum FBLoginTrackAction{
ShowEntry,
ClickEntry,
BeginLogin,
}
public enum FBLogoutSource{
SettingBox,
}
public enum DailyBonusTrackAction{
ShowBox,
ClaimReward,
HideBox,
}
public enum EnergyBoxGotoType{
Diamond,
AskFriend,
}
public enum LevelStartGotoType{
Energy,
PropBuy,
}
