/*
 * Three table names numbered 0 to 2 and four key enums; both the object and the skin keys include
 * areaId, at 4 and 8 respectively.
 */
using QuabeRex.Utils;
public enum MapObjectConfEnumsFileEnum{
ObjectConfig=0,
SkinConfig=1,
SkinGroupConfig=2,
}
public enum KeyObjectConfigEnum{
active=0,
show=1,
hide=2,
special=3,
areaId=4,
skinId=5,
clickAnim=6,
clickPoint=7,
clickSound=8,
skinAnim=9,
noumenonObj=10,
}
public enum KeySkinConfigEnum{
id=0,
index=1,
unlockByVisit=2,
initFree=3,
coin=4,
objs=5,
icon=6,
cutscene=7,
areaId=8,
location=9,
editorIcon=10,
}
public enum KeySkinGroupConfigEnum{
skinIds=0,
index=1,
mutex=2,
}
public enum KeyObjectNameConfigEnum{
active=0,
}
