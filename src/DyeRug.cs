/// <summary>
/// A dye rug on a cell: pieces on it take its colour.
/// </summary>
public class DyeRug
{
    public ElementColor color;
    public GridPosition pos;

    public DyeRug(DyeRugConfig config)
    {
        color = config.color;
    }

    public void SetPosition(int row, int col)
    {
        pos = new GridPosition(row, col);
    }
}
