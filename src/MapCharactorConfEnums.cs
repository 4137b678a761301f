/// <summary>
/// Holds three file names, starting with CharactorMoveAnimConfig, in a static array.
/// </summary>
public static class MapCharactorConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "CharactorMoveAnimConfig",
        "CharactorConfig",
        "AnimSoundConfig",
    };
}
