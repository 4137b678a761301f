/// <summary>
/// Shows one hit on an addition (the engine has already taken its hp): the crush effect, the
/// flight to its target slot when it counts, and the removal of a dead addition's view.
/// </summary>
public class CrushAdditionCmd : BaseCommand
{
    private AdditionModel _addition;
    private int _targetIndex;

    public CrushAdditionCmd(AdditionModel addition, int targetIndex)
        : base()
    {
        _addition = addition;
        _targetIndex = targetIndex;
    }

    public override void Start()
    {
        base.Start();
        Grid grid = LevelController.Current.currGridView;
        ItemView item;
        Addition view = grid.items.TryGetValue(_addition, out item) ? item as Addition : null;
        if (view != null)
        {
            EffectController.Current.PlayCrushAdditionEffect(view);
            if (_targetIndex >= 0)
            {
                view.ShowCollectAnim(_targetIndex);
            }
            view.OnHPChange();
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
