/// <summary>
/// Holds a static array of two file names, CharacterInfo and FunFacts.
/// </summary>
public static class CharacterInfoEnums
{
    public static readonly string[] fileNames = new string[] {
        "CharacterInfo",
        "FunFacts",
    };
}
