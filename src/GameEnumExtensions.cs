/// <summary>
/// Bit tests on CutsceneStartType and ElimSource that are true when the two values share any flag,
/// plus ElementColor's underlying int.
/// </summary>
public static class GameEnumExtensions
{
    public static bool Has(this CutsceneStartType value, CutsceneStartType flags)
    {
        return (value & flags) != 0;
    }

    public static bool Has(this ElimSource value, ElimSource flags)
    {
        return (value & flags) != 0;
    }

    public static int ToInt(this ElementColor color)
    {
        return (int)color;
    }
}
