/// <summary>
/// Holds six file names in a static array; Enum values match their positions, with position 4,
/// BalloonActivityBaseAwardsB, having no member.
/// </summary>
public static class BalloonActivityConfigEnums
{
    public enum Enum { BalloonCommon = 0, PlayerGroups = 1, NPCGroups = 2, BaseAwards = 3, RankAwards = 5 }
    public static readonly string[] fileNames = new string[] {
        "BalloonActivityCommonConf",
        "BalloonActivityPlayerGroup",
        "BalloonActivityNPCGroup",
        "BalloonActivityBaseAwardsA",
        "BalloonActivityBaseAwardsB",
        "BalloonActivityRankAwards",
    };
}
