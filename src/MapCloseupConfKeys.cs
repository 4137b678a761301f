/*
 * One table name and six closeup keys numbered 0 to 5.
 */
using QuabeRex.Utils;
public enum MapCloseupConfEnumsFileEnum{
Closeup=0,
}
public enum KeyCloseupEnum{
obj=0,
anim=1,
next=2,
obj2=3,
anim2=4,
cutsceneName=5,
}
