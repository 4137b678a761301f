/// <summary>
/// A single value, UnlimitEnergy, numbered 0.
/// </summary>
public enum SystemRewardType
{
    UnlimitEnergy,
}
