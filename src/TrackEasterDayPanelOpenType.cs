/// <summary>
/// Two values, Auto as 0 and Manual as 1.
/// </summary>
public enum TrackEasterDayPanelOpenType
{
    Auto,
    Manual,
}
