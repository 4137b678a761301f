using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A square blast around a bomb: power 1 clears the 3x3 block, power n the (2n+1)-wide block
/// without its corners. Borders inside and around the block take a hit. The bomb's own cell is
/// hit only when the bomb is still alive there (a blast set on a target cell by a fish); a spent
/// bomb's view leaves as the blast starts.
/// </summary>
public class ElimSquareCmd : BaseCommand
{
    protected const float RECV_DELAY = 0.5f;

    protected ElementModel _element;
    protected int _power;
    protected int _row;
    protected int _col;
    protected ElementColor _color;
    private bool _hasCenter;
    private bool _hitCenter;

    public ElimSquareCmd(ElementModel element, int power)
        : base()
    {
        _element = element;
        _power = power;
    }

    /// <summary>
    /// A blast on a cell, not set off by a bomb element.
    /// </summary>
    protected ElimSquareCmd(int row, int col, ElementColor color, int power, bool hitCenter)
        : base()
    {
        _row = row;
        _col = col;
        _color = color;
        _power = power;
        _hasCenter = true;
        _hitCenter = hitCenter;
    }

    protected virtual bool includeCorner
    {
        get { return _power == 1; }
    }

    public override void Start()
    {
        base.Start();
        if (_element == null)
        {
            return;
        }
        _row = _element.row;
        _col = _element.col;
        _color = _element.color;
        _hasCenter = true;
        _hitCenter = !_element.isDead;
        Engine.Instance.SetCellRecvDelayTime(_element.range, RECV_DELAY);
        RemoveSpentView(_element);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (_hasCenter)
        {
            Boom();
        }
        Done();
    }

    protected virtual void PlayEffect()
    {
        EffectController.Current.ShowSquareWithSquare(_row, _col, _row, _col, _color);
    }

    private void Boom()
    {
        PlayEffect();
        SoundManager.Instance.QuadSquareBombExplode();

        Engine engine = Engine.Instance;
        List<BorderModel> borders = engine.grid.GetRectBorders(_row - _power, _row + _power, _col - _power, _col + _power, true);
        for (int i = 0; i < borders.Count; i++)
        {
            engine.EliminateBorder(borders[i]);
        }

        List<CellModel> cells = engine.GetAdjacentCells(_row, _col, _power, 0, null, _hitCenter, includeCorner, 1);
        int score = 0;
        for (int i = 0; i < cells.Count; i++)
        {
            score += engine.EliminateCell(cells[i], ElimSource.Bomb);
            engine.SetCellRecvDelayTime(cells[i], RECV_DELAY);
        }
        EffectController.Current.ShowElimScore(_row, _col, score, _color, 6);
        engine.StartSideEliminate();
    }
}
