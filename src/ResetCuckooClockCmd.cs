using System.Collections.Generic;

/// <summary>
/// Cuckoo clocks left on their last hp for a whole round wind back up to full hp.
/// </summary>
public class ResetCuckooClockCmd : BaseCommand
{
    private List<CellModel> _cells;

    public ResetCuckooClockCmd(List<CellModel> cells)
        : base()
    {
        _cells = cells;
    }

    public override void Start()
    {
        base.Start();
        Grid grid = LevelController.Current.currGridView;
        for (int i = 0; i < _cells.Count; i++)
        {
            ElementModel clock = _cells[i].element;
            if (clock == null || clock.type != ElementType.CuckooClock || clock.isDead)
            {
                continue;
            }
            clock.hp = clock.maxHp;
            Element view = grid.GetElement(clock);
            if (view != null)
            {
                view.UpdateView();
            }
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
