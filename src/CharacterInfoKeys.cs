/*
 * Two table names and their zero-based keys; both key enums end with TaskID.
 */
using QuabeRex.Utils;
public enum CharacterInfoEnumsFileEnum{
CharacterInfo=0,
FunFacts=1,
}
public enum KeyCharacterInfoEnum{
CharacterId=0,
Name=1,
FullName=2,
Relationship=3,
Biography=4,
ScreenIndex=5,
TaskID=6,
}
public enum KeyFunFactsEnum{
FunFactID=0,
CharacterID=1,
Text=2,
TaskID=3,
}
