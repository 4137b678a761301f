/// <summary>
/// Moves the element of fromCell into toCell against the flow (a heavy piece pushed back) and
/// slides its view there.
/// </summary>
public class ReverseMoveCmd : BaseCommand
{
    private const float MOVE_TIME = 0.2f;

    private CellModel _fromCell;
    private CellModel _toCell;
    private float _timeCount;

    public ReverseMoveCmd(CellModel fromCell, CellModel toCell)
        : base()
    {
        _fromCell = fromCell;
        _toCell = toCell;
    }

    public override void Start()
    {
        base.Start();
        Engine.Instance.SwapCell(_fromCell, _toCell, false, true);
        ConveyorMoveCmd.SlideViews(_toCell, MOVE_TIME);
        ConveyorMoveCmd.SlideViews(_fromCell, MOVE_TIME);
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
