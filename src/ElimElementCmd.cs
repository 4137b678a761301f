public class ElimElementCmd : BaseCommand
{
    protected ElementModel _element;
    protected Element _view;
    protected int _targetIndex;

    private const float ELIM_RECV_DELAY = 0.334f;

    public ElimElementCmd(ElementModel element, int targetIndex)
        : base()
    {
        _element = element;
        _targetIndex = targetIndex;
        _view = LevelController.Current.currGridView.GetElement(element);
    }

    /// <summary>
    /// Shows the hit on the view (a dead element plays its removal and leaves the grid view), and
    /// opens the cells of a dead element after the removal animation.
    /// </summary>
    public override void Start()
    {
        base.Start();
        if (_view != null)
        {
            if (_element.type == ElementType.JamJar || _element.type == ElementType.PopcornBucket
                || _element.type == ElementType.BubbleNozzle)
            {
                // Trigger pieces count down instead of losing hp.
                _view.OnTriggerCDChange();
            }
            else if (_element.lastHp != _element.hp)
            {
                _view.OnHPChange();
            }
        }
        if (_element.isDead)
        {
            Engine.Instance.SetCellRecvDelayTime(_element.range, ELIM_RECV_DELAY);
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }

    public override string ToString()
    {
        return "ElimElementCmd";
    }
}
