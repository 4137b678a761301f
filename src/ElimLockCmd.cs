/// <summary>
/// A lock that is hit by a piece of its colour shows the hit and, once open, leaves the board.
/// </summary>
public class ElimLockCmd : ElimElementCmd
{
    public ElimLockCmd(ElementModel element, int targetIndex)
        : base(element, targetIndex)
    {
    }

    public override string ToString()
    {
        return "ElimLockCmd";
    }
}
