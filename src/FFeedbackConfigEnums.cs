/// <summary>
/// Five table names numbered 0 to 4; each of the four cutscene tables has one cutscene key at zero,
/// and FeedbackLimit has stringKeys.
/// </summary>
public enum FeedbackEnumsFileEnum{
FeedbackLimit=0,
CutsceneFinishFeedbackConfig=1,
LevelWinFeedbackConfig=2,
LevelFailedFeedbackConfig=3,
EnterMapFeedbackConfig=4,
}
public enum KeyFeedbackLimitEnum{
stringKeys=0,
}
public enum KeyCutsceneFinishFeedbackConfigEnum{
cutscene=0,
}
public enum KeyLevelWinFeedbackConfigEnum{
cutscene=0,
}
public enum KeyLevelFailedFeedbackConfigEnum{
cutscene=0,
}
public enum KeyEnterMapFeedbackConfigEnum{
cutscene=0,
}
