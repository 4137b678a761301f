/// <summary>
/// A curtain at one grid cell, open only when its config says so (closed without one), flipped by
/// Switch.
/// </summary>
public class CurtainModel
{
    public int row;
    public int col;
    public bool isOpen;

    public CurtainModel(CurtainConfig conf, int row, int col)
    {
        this.row = row;
        this.col = col;
        isOpen = conf != null && conf.isOpen;
    }

    public void Switch()
    {
        isOpen = !isOpen;
    }
}
