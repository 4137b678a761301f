/// <summary>
/// A camera target of a grid: its id, the cell it centres on, an offset code and a water level.
/// </summary>
public class GridCameraPointConfig
{
    public int id;
    public int row;
    public int col;
    public int offset;
    public int waterLevel;
    public GridRange cellRangeBelongToThisPoint;

    public GridCameraPointConfig(int id, int row, int col, int offset, int waterLevel)
    {
        this.id = id;
        this.row = row;
        this.col = col;
        this.offset = offset;
        this.waterLevel = waterLevel;
    }
}
