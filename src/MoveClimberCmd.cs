using System;
using System.Collections.Generic;

public class MoveClimberCmd : BaseCommand
{
    private List<CellModel> _chain;

    public MoveClimberCmd(List<CellModel> chain)
        : base()
    {
        _chain = chain;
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
