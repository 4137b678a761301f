public static class BalloonActivityConfigEnums
{
    /// <summary>
    /// Six table names, kept in the order they are listed here.
    /// </summary>
    public static readonly string[] fileNames = new string[] {
        "BalloonActivityCommonConf",
        "BalloonActivityPlayerGroup",
        "BalloonActivityNPCGroup",
        "BalloonActivityBaseAwardsA",
        "BalloonActivityBaseAwardsB",
        "BalloonActivityRankAwards",
    };
}
