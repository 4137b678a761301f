/// <summary>
/// States of a map task, in the order it goes through them (saved as the int value).
/// </summary>
public enum TaskStatus
{
    Init,
    Lock,
    Unactive,
    Active,
    Build,
    Finish,
}
