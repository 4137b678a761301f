public static class MathUtil
{
    /// <summary>
    /// Clamps value into [min, max].
    /// </summary>
    public static int Between(int min, int max, int value)
    {
        return value < min ? min : (value > max ? max : value);
    }
}
