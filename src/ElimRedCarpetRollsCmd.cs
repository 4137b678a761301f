/// <summary>
/// A red carpet roll that is hit plays its roll-away and leaves the board.
/// </summary>
public class ElimRedCarpetRollsCmd : ElimElementCmd
{
    public ElimRedCarpetRollsCmd(ElementModel element)
        : base(element, -1)
    {
    }

    public override string ToString()
    {
        return "ElimRedCarpetRollsCmd";
    }
}
