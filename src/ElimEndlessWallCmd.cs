/// <summary>
/// An endless well that is hit shows its hit; it leaves the board only when it dies.
/// </summary>
public class ElimEndlessWallCmd : ElimElementCmd
{
    public ElimEndlessWallCmd(ElementModel element)
        : base(element, -1)
    {
    }

    public override string ToString()
    {
        return "ElimEndlessWallCmd";
    }
}
