/// <summary>
/// Three values, Other, Moves and Targets, numbered 0 to 2.
/// </summary>
public enum TOTUR_UNMASKED_OBJECT
{
    Other,
    Moves,
    Targets,
}
