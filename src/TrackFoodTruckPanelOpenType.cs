/// <summary>
/// Two values, DirectOpen as 0 and FromEntrance as 1.
/// </summary>
public enum TrackFoodTruckPanelOpenType
{
    DirectOpen,
    FromEntrance,
}
