/// <summary>
/// Pointer states: None, or MouseMoving.
/// </summary>
public enum MouseState
{
    None,
    MouseMoving,
}
