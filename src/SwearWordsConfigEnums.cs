/// <summary>
/// Holds a static array with one file name entry, SwearWords.
/// </summary>
public static class SwearWordsConfigEnums
{
    public static readonly string[] fileNames = new string[] {
        "SwearWords",
    };
}
