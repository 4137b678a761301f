using System;
using System.Collections.Generic;

public class ConveyorMoveCmd : BaseCommand
{
    public const float CONVEYOR_MOVE_START_DELAY = 0.2f;

    private List<ConveyorBelt> _conveyorBelts;

    public ConveyorMoveCmd(List<ConveyorBelt> conveyorBelts)
        : base()
    {
        _conveyorBelts = conveyorBelts;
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
