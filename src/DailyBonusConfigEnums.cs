/// <summary>
/// Fixed and Cycle share DayIndex and Reward; Cycle adds Weight, moving Cutscene to 3.
/// </summary>
public enum DailyBonusEnumsFileEnum{
DailyBonusFixed=0,
DailyBonusCycle=1,
}
public enum KeyDailyBonusFixedEnum{
DayIndex=0,
Reward=1,
Cutscene=2,
}
public enum KeyDailyBonusCycleEnum{
DayIndex=0,
Reward=1,
Weight=2,
Cutscene=3,
}
public enum DailyBonusRewardItemState{
Unlock=0,
Active=1,
Lock=2,
}
