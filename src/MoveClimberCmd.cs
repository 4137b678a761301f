using System.Collections.Generic;

/// <summary>
/// Climbers move up their chain: chain[0] is the cell above the top climber and every following
/// cell holds a climber below the one before. Each climber moves one cell up and the piece from
/// chain[0] drops to the last cell.
/// </summary>
public class MoveClimberCmd : BaseCommand
{
    private const float MOVE_TIME = 0.3f;

    private List<CellModel> _chain;
    private float _timeCount;

    public MoveClimberCmd(List<CellModel> chain)
        : base()
    {
        _chain = chain;
    }

    public override void Start()
    {
        base.Start();
        Engine engine = Engine.Instance;
        for (int i = 0; i < _chain.Count - 1; i++)
        {
            engine.SwapCell(_chain[i], _chain[i + 1], false, true);
        }
        for (int i = 0; i < _chain.Count; i++)
        {
            ConveyorMoveCmd.SlideViews(_chain[i], MOVE_TIME);
        }
        _timeCount = 0;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _timeCount += deltaTime;
        if (_timeCount >= MOVE_TIME)
        {
            Done();
        }
    }
}
