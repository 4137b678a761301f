/// <summary>
/// Removes a border, or leaves it in place if the model says it cannot be removed. Update ends the
/// command on its first frame. Done then removes the border view when CanRemove is true, or
/// otherwise plays its "still" animation, before finishing.
/// </summary>
public class ElimBorderCmd : BaseCommand
{
    BorderModel _model;

    public ElimBorderCmd(BorderModel border) : base()
    {
        _model = border;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }

    protected override void Done()
    {
        var grid = LevelController.Current.currGridView;
        var border = grid.GetBorderView(_model);
        if (_model.CanRemove)
        {
            grid.RemoveBorderView(_model, true);
        }
        else
        {
            border.ShowAnim("still", false, 0f);
        }
        base.Done();
    }

    public override string ToString()
    {
        return "ElimBorderCmd";
    }
}
