/// <summary>
/// A broken honey jar splashes honey on the cells around it (the 3x3 block round a one-cell jar,
/// the ring round a bigger one) and on its own cells.
/// </summary>
public class SplashHoneyCmd : BaseCommand
{
    private ElementModel _honeyJar;

    public SplashHoneyCmd(ElementModel honeyJar)
        : base()
    {
        _honeyJar = honeyJar;
    }

    public override void Start()
    {
        base.Start();
        Engine engine = Engine.Instance;
        GridRange range = _honeyJar.range;
        for (int row = range.minRow - 1; row <= range.maxRow + 1; row++)
        {
            for (int col = range.minCol - 1; col <= range.maxCol + 1; col++)
            {
                CellModel cell = engine.grid.GetActiveCellAt(row, col);
                if (cell != null)
                {
                    engine.SplashHoney(cell);
                }
            }
        }
        for (int angle = 0; angle < 180; angle += 45)
        {
            EffectController.Current.ShowSplashHoneyEffect(_honeyJar.row, _honeyJar.col, angle);
        }
        SoundManager.Instance.BreakHoneyJar();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
