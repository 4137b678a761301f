/*
 * Three table names numbered 0 to 2, each with its own key enum; in the move-animation keys, the
 * walk and run speeds are each followed by their animation key.
 */
using QuabeRex.Utils;
public enum MapCharactorConfEnumsFileEnum{
CharactorMoveAnimConfig=0,
CharactorConfig=1,
AnimSoundConfig=2,
}
public enum KeyCharactorMoveAnimConfigEnum{
id=0,
defaultSpeed=1,
walkSpeed=2,
walkAnim=3,
runSpeed=4,
runAnim=5,
}
public enum KeyCharactorConfigEnum{
defaultWalk=0,
walkStartTasks=1,
walkEndTasks=2,
walks=3,
}
public enum KeyAnimSoundConfigEnum{
audioClipName=0,
isLoop=1,
}
