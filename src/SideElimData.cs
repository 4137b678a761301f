/// <summary>
/// Colour and position of an eliminated element, passed to the cells beside it.
/// </summary>
public class SideElimData
{
    public ElementColor color;
    public GridPosition pos;

    public SideElimData(ElementColor color, GridPosition pos)
    {
        this.color = color;
        this.pos = pos;
    }
}
