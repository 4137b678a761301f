/// <summary>
/// Two values with fixed numbers 0 and 1; RoundInfo sets its shuffleType back to Normal when it
/// resets.
/// </summary>
public enum ShuffleType
{
    Normal = 0,
    ContainCellsUnderCurtains = 1,
}
