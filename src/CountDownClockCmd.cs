/// <summary>
/// At a round's end every unchained clock counts down by one (value is -1); the number shown is
/// the clock's subtype and never goes below 0.
/// </summary>
public class CountDownClockCmd : BaseCommand
{
    private CellModel[] _cells;
    private int _value;

    public CountDownClockCmd(CellModel[] cells, int value)
        : base()
    {
        _cells = cells;
        _value = value;
    }

    public override void Start()
    {
        base.Start();
        ChangeClocks(_cells, _value);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }

    /// <summary>
    /// Adds value to the number of each clock on the cells and redraws it.
    /// </summary>
    public static void ChangeClocks(CellModel[] cells, int value)
    {
        Grid grid = LevelController.Current.currGridView;
        for (int i = 0; i < cells.Length; i++)
        {
            ElementModel clock = cells[i].element;
            if (clock == null || clock.type != ElementType.Clock)
            {
                continue;
            }
            clock.subType = System.Math.Max(0, clock.subType + value);
            Element view = grid.GetElement(clock);
            if (view != null)
            {
                view.UpdateView();
            }
        }
    }
}
