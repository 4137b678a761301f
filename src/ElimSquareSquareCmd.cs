/// <summary>
/// Two square bombs swapped together (HOP_TYPE 1): the full 5x5 block around the second one.
/// </summary>
public class ElimSquareSquareCmd : ElimSquareCmd
{
    private ElementModel _element1;
    private ElementModel _element2;

    public ElimSquareSquareCmd(ElementModel element1, ElementModel element2)
        : this(element1, element2, 2)
    {
    }

    /// <summary>
    /// A blast of this power around the second bomb; the first one's view leaves as it starts.
    /// </summary>
    protected ElimSquareSquareCmd(ElementModel element1, ElementModel element2, int power)
        : base(element2, power)
    {
        _element1 = element1;
        _element2 = element2;
    }

    public override void Start()
    {
        base.Start();
        Engine.Instance.SetCellRecvDelayTime(_element1.range, RECV_DELAY);
        RemoveSpentView(_element1);
    }

    protected override bool includeCorner
    {
        get { return true; }
    }

    protected override void PlayEffect()
    {
        EffectController.Current.ShowSquareWithSquare(_element1.row, _element1.col, _element2.row, _element2.col, _color);
    }
}
