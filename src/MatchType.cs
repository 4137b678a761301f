/// <summary>
/// Match shapes: lines of three to five, L, T and square; None is zero.
/// </summary>
public enum MatchType
{
    None = 0,
    Line3,
    Line4,
    Line5,
    LShape,
    TShape,
    Square,
}
