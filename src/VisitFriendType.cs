/// <summary>
/// How a friend to visit is picked: local or server random, default, or Facebook.
/// </summary>
public enum VisitFriendType
{
    LocalRandom,
    ServerRandom,
    DefaultFriend,
    FacebookFriend,
}
