/// <summary>
/// A lamp that is hit shows its hit, and once out it leaves the board.
/// </summary>
public class ElimLampCmd : ElimElementCmd
{
    public ElimLampCmd(ElementModel element)
        : base(element, -1)
    {
    }

    public override string ToString()
    {
        return "ElimLampCmd";
    }
}
