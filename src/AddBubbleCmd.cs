using System;

public class AddBubbleCmd : BaseCommand
{
    private CellModel _cell;
    private OutBubbleNozzleModel _nozzle;

    public AddBubbleCmd(CellModel cell, OutBubbleNozzleModel nozzle)
        : base()
    {
        _cell = cell;
        _nozzle = nozzle;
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
