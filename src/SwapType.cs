/// <summary>
/// Kind of a swap, from the combos of its two pieces. Paired kinds are packed as
/// (max &lt;&lt; 1) + min of the piece values Normal 2, Striped 4, Square 8, Color 16, Dye 32,
/// Cross 128 and Fish 256 (the values ExplodeType uses for the kinds both share).
/// </summary>
public enum SwapType
{
    None = 0,
    Normal = 6,
    Striped_Normal = 10,
    Square_Normal = 18,
    Color = 34,
    Dye = 66,
    Cross_Normal = 258,
    Striped_Striped = 12,
    Square_Striped = 20,
    Square_Square = 24,
    Color_Striped = 36,
    Color_Square = 40,
    Color_Color = 48,
    Dye_Striped = 68,
    Dye_Square = 72,
    Dye_Color = 80,
    Dye_Dye = 96,
    Cross_Striped = 260,
    Cross_Square = 264,
    Color_Cross = 272,
    Cross_Cross = 384,
    Striped_Fish = 516,
    Square_Fish = 520,
    Color_Fish = 528,
    Dye_Fish = 544,
    Fish_Fish = 768,
}
