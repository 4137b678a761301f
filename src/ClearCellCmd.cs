using System;

public class ClearCellCmd : BaseCommand
{
    private CellModel _cell;
    private float _recvDelayTime;

    public ClearCellCmd(CellModel cell, float recvDelayTime)
        : base()
    {
        _cell = cell;
        _recvDelayTime = recvDelayTime;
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
