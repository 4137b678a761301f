/// <summary>
/// A magic-mirror match with a square piece: a power-2 blast on the match's fixed cell (or its
/// first cell), which takes the hit as well.
/// </summary>
public class ElimSquareMagicMirrorCmd : ElimSquareCmd
{
    private MatchInfo _info;

    public ElimSquareMagicMirrorCmd(MatchInfo info)
        : base(CenterOf(info).row, CenterOf(info).col, ElementColor.MagicMirror, 2, true)
    {
        _info = info;
    }

    private static CellModel CenterOf(MatchInfo info)
    {
        return info.complexFixedCell != null ? info.complexFixedCell : info.matchCells[0];
    }

    protected override void PlayEffect()
    {
        EffectController.Current.ShowSquareWithSquare(new UnityEngine.Vector3(_col, _row, 0), _color, _power);
    }
}
