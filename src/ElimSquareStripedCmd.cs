/*
 * Start removes the two spent bombs' views and sets their cells' receive delay when it has them,
 * shows the combination effect, then builds six ElimStripedCmd blasts and starts them itself.
 * Update drives each unfinished blast until all are done, then ends. The row-and-col form has no
 * elements, so the colour falls back to MagicMirror and no jam cell is passed.
 */
using System.Collections.Generic;

/// <summary>
/// A square or cross bomb swapped with a striped or cross one: three rows and three columns
/// through the combo cell are blasted together.
/// </summary>
public class ElimSquareStripedCmd : BaseCommand
{
    private ElementModel _element1;
    private ElementModel _element2;
    private CellModel _jamCell;
    private int _row;
    private int _col;
    private List<ElimStripedCmd> _blasts;

    public ElimSquareStripedCmd(int row, int col)
        : base()
    {
        _row = row;
        _col = col;
    }

    public ElimSquareStripedCmd(ElementModel element1, ElementModel element2, CellModel jamCell)
        : base()
    {
        _element1 = element1;
        _element2 = element2;
        _jamCell = jamCell;
        // The combo centre is the second element's cell.
        _row = element2.row;
        _col = element2.col;
    }

    public override void Start()
    {
        base.Start();
        if (_element1 != null)
        {
            Engine.Instance.SetCellRecvDelayTime(_element1.range, 0.334f);
            Engine.Instance.SetCellRecvDelayTime(_element2.range, 0.334f);
            RemoveSpentView(_element1);
            RemoveSpentView(_element2);
        }
        ElementColor color = _element2 != null ? _element2.color : ElementColor.MagicMirror;
        EffectController.Current.ShowCommonCombination(new UnityEngine.Vector3(_col, _row, 0));
        _blasts = new List<ElimStripedCmd>();
        // E.g. centre (5, 3): horizontal lines on rows 4, 5 and 6 and vertical lines on cols 2, 3
        // and 4, each without its own centre cell.
        for (int d = -1; d <= 1; d++)
        {
            _blasts.Add(new ElimStripedCmd(_row + d, _col, BombType.Horizontal, color, _jamCell).WithoutCenter());
            _blasts.Add(new ElimStripedCmd(_row, _col + d, BombType.Vertical, color, _jamCell).WithoutCenter());
        }
        for (int i = 0; i < _blasts.Count; i++)
        {
            _blasts[i].Start();
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        bool done = true;
        // Finished blasts are skipped, so none is updated after it is done.
        for (int i = 0; i < _blasts.Count; i++)
        {
            if (!_blasts[i].isDone)
            {
                _blasts[i].Update(deltaTime);
                done = done && _blasts[i].isDone;
            }
        }
        if (done)
        {
            Done();
        }
    }
}
