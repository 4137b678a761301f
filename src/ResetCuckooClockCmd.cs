using System;
using System.Collections.Generic;

public class ResetCuckooClockCmd : BaseCommand
{
    private List<CellModel> _cells;

    public ResetCuckooClockCmd(List<CellModel> cells)
        : base()
    {
        _cells = cells;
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
