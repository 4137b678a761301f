/// <summary>
/// Two square or two cross bombs swapped together (HOP_TYPE 0): a power-3 blast around the second
/// one, the 7-wide block without its corners.
/// </summary>
public class ElimSquareSquareNoColorCmd : ElimSquareSquareCmd
{
    public ElimSquareSquareNoColorCmd(ElementModel element1, ElementModel element2)
        : base(element1, element2, 3)
    {
    }

    protected override bool includeCorner
    {
        get { return false; }
    }

    protected override void PlayEffect()
    {
        EffectController.Current.ShowSquareWithSquare(new UnityEngine.Vector3(_col, _row, 0), _color, _power);
    }
}
