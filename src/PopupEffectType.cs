/// <summary>
/// Popup effect kinds; NONE is the only value defined.
/// </summary>
public enum PopupEffectType
{
    NONE,
}
