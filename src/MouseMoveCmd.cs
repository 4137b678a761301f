/// <summary>
/// A touched mouse runs from its cell to the free mice box the helper chose; the box is free for
/// other mice again once it has arrived.
/// </summary>
public class MouseMoveCmd : BaseCommand
{
    private MouseModel _mouse;
    private MiceHelper _miceHelper;
    private MiceMoveCmd _move;

    public MouseMoveCmd(MouseModel mouse, MiceHelper miceHelper)
        : base()
    {
        _mouse = mouse;
        _miceHelper = miceHelper;
    }

    public override void Start()
    {
        base.Start();
        _move = new MiceMoveCmd(_mouse.fromCell, _mouse.toCell);
        _move.Start();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _move.Update(deltaTime);
        if (_move.isDone)
        {
            _mouse.toCell.MouseState = MouseState.None;
            _mouse.fromCell = _mouse.toCell;
            Done();
        }
    }
}
