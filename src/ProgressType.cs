/// <summary>
/// Progress kinds; Continues is the only value defined.
/// </summary>
public enum ProgressType
{
    Continues,
}
