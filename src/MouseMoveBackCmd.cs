/// <summary>
/// A touched mouse with no free box to run to peeks out and goes back into its own cell; it stays
/// among the helper's wild mice for the round.
/// </summary>
public class MouseMoveBackCmd : BaseCommand
{
    private const float BACK_TIME = 0.5f;

    private MouseModel _mouse;
    private MiceHelper _miceHelper;
    private float _timeCount;

    public MouseMoveBackCmd(MouseModel mouse, MiceHelper miceHelper)
        : base()
    {
        _mouse = mouse;
        _miceHelper = miceHelper;
    }

    public override void Start()
    {
        base.Start();
        _timeCount = 0;
        CellModel cell = _mouse.fromCell;
        if (cell.element != null)
        {
            Element view = LevelController.Current.currGridView.GetElement(cell.element);
            if (view != null)
            {
                view.ShowMouseMoveAnim("_back");
            }
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _timeCount += deltaTime;
        if (_timeCount >= BACK_TIME)
        {
            Done();
        }
    }
}
