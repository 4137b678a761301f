/// <summary>
/// Eight values numbered 0 to 7 in the order listed, ScreenIn first.
/// </summary>
public enum UIRewardState
{
    ScreenIn,
    ScreenStill,
    ScreenOut,
    ScreenInBonus,
    ScreenStillBonus,
    ScreenOutBonus,
    ScreenInEasterDay,
    ScreenStillEasterDay,
}
