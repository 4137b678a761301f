/// <summary>
/// A conveyor piece on a cell, made from its config.
/// </summary>
public class Conveyor
{
    public ConveyorConfig config;
    public GridPosition pos;

    public Conveyor(ConveyorConfig config)
    {
        this.config = config;
    }

    public void SetPosition(int row, int col)
    {
        pos = new GridPosition(row, col);
    }
}
