/// <summary>
/// Numbers six balloon-activity config tables from zero, then gives each table its own key enum,
/// whose members are numbered from zero in declared order.
/// </summary>
public enum BalloonActivityConfigEnumsFileEnum{
BalloonActivityCommonConf=0,
BalloonActivityPlayerGroup=1,
BalloonActivityNPCGroup=2,
BalloonActivityBaseAwardsA=3,
BalloonActivityBaseAwardsB=4,
BalloonActivityRankAwards=5,
}
public enum KeyBalloonActivityCommonConfEnum{
v0=0,
}
public enum KeyBalloonActivityPlayerGroupEnum{
DailyPassCount=0,
NPCGroups=1,
}
/// <summary>
/// Each max member directly follows its min, from minDailyPass through the refresh durations.
/// </summary>
public enum KeyBalloonActivityNPCGroupEnum{
minDailyPass=0,
maxDailyPass=1,
minBombCountPerMission=2,
maxBombCountPerMission=3,
npcCount=4,
comboJudgeBombCount=5,
minComboBombPer=6,
maxComboBombPer=7,
minStartBombs=8,
maxStartBombs=9,
refreshTime=10,
refreshTimeGap=11,
minRefreshTimeDuration=12,
maxRefreshTimeDuration=13,
}
public enum KeyBalloonActivityBaseAwardsAEnum{
awards=0,
}
public enum KeyBalloonActivityBaseAwardsBEnum{
awards=0,
}
public enum KeyBalloonActivityRankAwardsEnum{
rank=0,
awards=1,
}
