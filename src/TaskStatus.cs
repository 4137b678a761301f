/// <summary>
/// States of a map task, in the order it goes through them (saved as the int value). A task
/// not yet reached is Unactive: new (Init) and locked ones are the same state.
/// </summary>
public enum TaskStatus
{
    Unactive,
    Init = Unactive,
    Lock = Unactive,
    Active,
    Build,
    Finish,
}
