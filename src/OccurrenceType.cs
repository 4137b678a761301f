/// <summary>
/// Whether something may happen (Possible, 0) or surely does (Certain, 1).
/// </summary>
public enum OccurrenceType
{
    Possible = 0,
    Certain = 1,
}
