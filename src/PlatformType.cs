/// <summary>
/// Platform kinds; None is the only value defined.
/// </summary>
public enum PlatformType
{
    None,
}
