/// <summary>
/// Two square or two cross bombs swapped together (HOP_TYPE 0): a power-3 blast around the second
/// one, the 7-wide block without its corners.
/// </summary>
public class ElimSquareSquareNoColorCmd : ElimSquareCmd
{
    private ElementModel _element1;
    private ElementModel _element2;

    public ElimSquareSquareNoColorCmd(ElementModel element1, ElementModel element2)
        : base(element2, 3)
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

    protected override void PlayEffect()
    {
        EffectController.Current.ShowSquareWithSquare(new UnityEngine.Vector3(_col, _row, 0), _color, _power);
    }
}
