/// <summary>
/// Six values numbered 0 to 5 in the order listed, keepSameReason first.
/// </summary>
public enum ShowStartBoxReason
{
    keepSameReason,
    fromMapButton,
    fromTask,
    fromBalloonActivity,
    fromEasterDayActivity,
    fromFoodTruckActivity,
}
