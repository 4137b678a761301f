/// <summary>
/// A mutable pair of row and column spans, with no range checks.
/// </summary>
public class GridSize
{
    public int rowSpan;
    public int colSpan;

    public GridSize(int rowSpan, int colSpan)
    {
        this.rowSpan = rowSpan;
        this.colSpan = colSpan;
    }
}
