/// <summary>
/// Two values, Map as 0 and Level as 1.
/// </summary>
public enum TrackEasterDayGetEggType
{
    Map,
    Level,
}
