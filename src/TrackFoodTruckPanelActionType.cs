/// <summary>
/// Three values, Show, Hide and Play, numbered 0 to 2.
/// </summary>
public enum TrackFoodTruckPanelActionType
{
    Show,
    Hide,
    Play,
}
