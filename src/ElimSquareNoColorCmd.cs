/// <summary>
/// The square blast with the colourless effect (HOP_TYPE 0; cross bombs use it with power 2).
/// </summary>
public class ElimSquareNoColorCmd : ElimSquareCmd
{
    public ElimSquareNoColorCmd(ElementModel element, int power)
        : base(element, power)
    {
    }

    protected override void PlayEffect()
    {
        if (_power == 1)
        {
            EffectController.Current.ShowSBombEffect(_color, _row, _col);
        }
        else
        {
            EffectController.Current.ShowSquareWithSquare(new UnityEngine.Vector3(_col, _row, 0), _color, _power);
        }
    }
}
