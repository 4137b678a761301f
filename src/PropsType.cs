using System;

/// <summary>
/// In-level props. Saved keys use the names (UserModel.GetSystemId); OrderActionUnlockProp walks
/// BreakAdjacent up to Max.
/// </summary>
[Serializable]
public enum PropsType
{
    None = 0,
    BreakAdjacent = 1,
    Spoon = 2,
    ColorBomb = 3,
    Cross = 4,
    Add5Moves = 5,
    Max = 6,
}
