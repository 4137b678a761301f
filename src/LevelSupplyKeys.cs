/// <summary>
/// One table name and two keys: LevelId 0, ProgressIconId 1.
/// </summary>
public enum LevelSupplyEnumsFileEnum{
LevelSupply=0,
}
public enum KeyLevelSupplyEnum{
LevelId=0,
ProgressIconId=1,
}
