/// <summary>
/// Holds a static array with one file name entry, AddMoves.
/// </summary>
public static class AddMovesEnums
{
    public static readonly string[] fileNames = new string[] {
        "AddMoves",
    };
}
