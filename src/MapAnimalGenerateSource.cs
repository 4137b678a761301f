/// <summary>
/// Two sources: Default is zero and the default value; BonusLevel is one.
/// </summary>
public enum MapAnimalGenerateSource{
Default=0,
BonusLevel=1,
}
