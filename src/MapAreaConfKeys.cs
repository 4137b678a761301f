/*
 * One table name and four area keys numbered 0 to 3.
 */
using QuabeRex.Utils;
public enum MapAreaConfEnumsFileEnum{
AreaConfig=0,
}
public enum KeyAreaConfigEnum{
order=0,
active=1,
finish=2,
charactorInfo=3,
}
