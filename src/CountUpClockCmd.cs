using System;

public class CountUpClockCmd : BaseCommand
{
    private CellModel[] _cells;
    private int _value;

    public CountUpClockCmd(CellModel[] cells, int value)
        : base()
    {
        _cells = cells;
        _value = value;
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
