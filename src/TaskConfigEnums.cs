/// <summary>
/// Three table names numbered 0 to 2, each followed by its own key enum.
/// </summary>
public enum TaskConfigEnumsFileEnum{
TaskConfig=0,
ClickFeedbackConfig=1,
MapPointConfig=2,
}
/// <summary>
/// Fourteen task keys numbered 0 to 13, with NAME last.
/// </summary>
public enum KeyTaskConfigEnum{
active=0,
groupPre=1,
icon=2,
star=3,
buildTime=4,
buildFree=5,
sBuildCSID=6,
eBuildCSID=7,
buildIcon=8,
localMailWhenFinish=9,
areaId=10,
unLockCharactor=11,
unLockFunFact=12,
NAME=13,
}
public enum KeyClickFeedbackConfigEnum{
obj=0,
mutex=1,
actions=2,
clickCount=3,
active=4,
unactive=5,
cutscene=6,
}
public enum KeyMapPointConfigEnum{
active=0,
unactive=1,
type=2,
order=3,
bossStart=4,
bossEnd=5,
mutexPoints=6,
cutscene=7,
sAction=8,
mActions=9,
mMaxCount=10,
}
