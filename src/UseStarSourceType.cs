public enum UseStarSourceType
{
    Cheat,
}
