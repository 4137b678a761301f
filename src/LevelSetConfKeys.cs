/*
 * Six setting names numbered 0 to 5, one table name, and one Value key.
 */
using QuabeRex.Utils;
public enum LevelSetConfEnum{
PassLevelReward=0,
BombReward=1,
hintInterval=2,
OpenTutor=3,
maxOpenedLevel=4,
IsColorBombTirggerByBomb=5,
}
public enum LevelSetConfEnumsFileEnum{
LevelSetConf=0,
}
public enum KeyLevelSetConfEnum{
Value=0,
}
