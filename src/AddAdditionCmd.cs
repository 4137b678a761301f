/// <summary>
/// Shows an addition put on a cell (honey): a stacked addition of the same type redraws, a new
/// one gets a view and its spread effect, and an addition it replaced loses its view.
/// </summary>
public class AddAdditionCmd : BaseCommand
{
    private AdditionModel _addition;
    private int _count;
    private AdditionModel _oldAddition;

    public AddAdditionCmd(AdditionModel addition, int count, AdditionModel oldAddition)
        : base()
    {
        _addition = addition;
        _count = count;
        _oldAddition = oldAddition;
    }

    public override void Start()
    {
        base.Start();
        Grid grid = LevelController.Current.currGridView;
        ItemView item;
        if (_oldAddition != null && _oldAddition != _addition && grid.items.TryGetValue(_oldAddition, out item))
        {
            grid.DestroyItem(item, true);
        }

        if (grid.items.TryGetValue(_addition, out item))
        {
            item.UpdateView();
        }
        else
        {
            Addition view = AssetUtility.CreateAddition(_addition, true);
            grid.AddItem(view);
            EffectController.Current.PlayAddAdditionEffect(view);
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
