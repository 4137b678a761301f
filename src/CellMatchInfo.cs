/// <summary>
/// Holds a cell's row and column plus three match counters; matchWeight is simply hMatchCount +
/// vMatchCount + fMatchCount.
/// </summary>
public class CellMatchInfo
{
    public int row;
    public int col;
    public int hMatchCount;
    public int vMatchCount;
    public int fMatchCount;

    public CellMatchInfo(int row, int col)
    {
        this.row = row;
        this.col = col;
    }

    public int matchWeight
    {
        get 
        {
            return hMatchCount + vMatchCount + fMatchCount;
        }
    }
}
