/// <summary>
/// Adds value to the number of every clock on the board.
/// </summary>
public class CountUpClockCmd : BaseCommand
{
    private CellModel[] _cells;
    private int _value;

    public CountUpClockCmd(CellModel[] cells, int value)
        : base()
    {
        _cells = cells;
        _value = value;
    }

    public override void Start()
    {
        base.Start();
        CountDownClockCmd.ChangeClocks(_cells, _value);
        SoundManager.Instance.PlayClockSound(SoundManager.ClockSoundType.Match);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
