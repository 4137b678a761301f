/// <summary>
/// All is 6, the bitwise union of Facebook 2 and MM 4.
/// </summary>
public enum FriendType{
Facebook=2,
MM=4,
All=6,
CanVisited=8,
CanVisitAndVisited=16,
}
