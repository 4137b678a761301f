/// <summary>
/// Two single-member enums at zero: one table name and one key.
/// </summary>
public enum AchievementEnumsFileEnum{
GooglePlay=0,
}
public enum KeyGooglePlayEnum{
taskId=0,
}
