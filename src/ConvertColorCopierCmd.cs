using System;

public class ConvertColorCopierCmd : BaseCommand
{
    private CellModel _cell;
    private ElementColor _color;

    public ConvertColorCopierCmd(CellModel cell, ElementColor color)
        : base()
    {
        _cell = cell;
        _color = color;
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
