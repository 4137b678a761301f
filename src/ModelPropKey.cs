/// <summary>
/// Names of the properties that ModelBinder announces (passed as ToString()).
/// </summary>
public enum ModelPropKey
{
    UserLevel,
    UserStar,
    UserCash,
    UserEnergy,
    UserUnlimitedEnergy,
    UserProps,
    UserStartProps,
    UserTask,
    UserSound,
    UserMusic,
    UserFriends,
    Picture,
    FacebookLoginLogout,
    FriendMaxLevel,
    FriendsAction,
    LevelMoves,
    LevelScore,
    LevelStars,
    LevelTargets,
    LevelTargetsInstantly,
    OnExitElement,
    OnSwitchMatch,
    SuccessfulSwitch,
}
