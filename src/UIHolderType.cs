/// <summary>
/// Four values, HUD, Box, Info and Effect, numbered 0 to 3.
/// </summary>
public enum UIHolderType
{
    HUD,
    Box,
    Info,
    Effect,
}
