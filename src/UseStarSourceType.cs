/// <summary>
/// Sources of a star spend: a cheat or a task.
/// </summary>
public enum UseStarSourceType
{
    Cheat,
    Task,
}
