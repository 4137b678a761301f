/// <summary>
/// A lawnmower passing over a cell: the cell takes a lawnmower hit, its neighbours their side
/// hits, and it opens for falling pieces after the receive delay.
/// </summary>
public class ClearCellCmd : BaseCommand
{
    private CellModel _cell;
    private float _recvDelayTime;

    public ClearCellCmd(CellModel cell, float recvDelayTime)
        : base()
    {
        _cell = cell;
        _recvDelayTime = recvDelayTime;
    }

    public override void Start()
    {
        base.Start();
        Engine engine = Engine.Instance;
        ElementColor color = _cell.showedColor;
        int score = engine.EliminateCell(_cell, ElimSource.Lawnmower);
        engine.SetCellRecvDelayTime(_cell, _recvDelayTime);
        EffectController.Current.ShowElimScore(_cell.row, _cell.col, score, color, 1);
        engine.StartSideEliminate();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        Done();
    }
}
