/*
 * One table name and four keys, Id through AddBooster, from zero.
 */
using QuabeRex.Utils;
public enum AddMovesEnumsFileEnum{
AddMoves=0,
}
public enum KeyAddMovesEnum{
Id=0,
Cost=1,
AddMove=2,
AddBooster=3,
}
