using System;

public class ReverseMoveCmd : BaseCommand
{
    private CellModel _fromCell;
    private CellModel _toCell;

    public ReverseMoveCmd(CellModel fromCell, CellModel toCell)
        : base()
    {
        _fromCell = fromCell;
        _toCell = toCell;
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
