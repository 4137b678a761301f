using System;

public class ElimSquareStripedCmd : BaseCommand
{
    private ElementModel _element1;
    private ElementModel _element2;
    private CellModel _jamCell;
    private int _row;
    private int _col;

    public ElimSquareStripedCmd(int row, int col)
        : base()
    {
        _row = row;
        _col = col;
    }

    public ElimSquareStripedCmd(ElementModel element1, ElementModel element2, CellModel jamCell)
        : base()
    {
        _element1 = element1;
        _element2 = element2;
        _jamCell = jamCell;
        _row = element2.row;
        _col = element2.col;
    }

    public override void Start()
    {
        base.Start();
        throw new NotImplementedException();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
    }
}
