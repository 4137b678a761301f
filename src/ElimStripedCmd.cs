using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A striped blast: a horizontal bomb clears its row, a vertical one its column, a cross both.
/// The blast runs outward from its cell one cell every STEP_TIME in each direction; a cell that
/// blocks striped bombs takes the hit and stops that direction. Borders crossed on the way take a
/// hit. A magic-mirror bomb waits MAGIC_MIRROR_DELAY first. The cell of the bomb that set the
/// blast off is not hit again, and the spent bomb's view leaves when the blast starts; a blast put
/// on a cell (cross prop, fish) hits it first.
/// </summary>
public class ElimStripedCmd : BaseCommand
{
    public static float MAGIC_MIRROR_DELAY = 0.5f;

    private const float STEP_TIME = 0.04f;
    private const float RECV_DELAY = 0.334f;

    private ElementModel _element;
    private int _row;
    private int _col;
    private BombType _bombType;
    private ElementColor _color;
    private CellModel _jamSource;

    private bool _hitCenter;
    private float _delay;
    private float _timeCount;
    private int _distance;
    private List<Vector2> _directions;

    public ElimStripedCmd(ElementModel element)
        : base()
    {
        _element = element;
        // A bomb spent by the swap's own match has set its blast off already: nothing is left to blast.
        if (element == null)
            return;
        _row = element.row;
        _col = element.col;
        _bombType = (BombType)element.subType;
        _color = element.color;
    }

    public ElimStripedCmd(int row, int col, BombType bombType, ElementColor color)
        : this(row, col, bombType, color, null)
    {
    }

    public ElimStripedCmd(int row, int col, BombType bombType, ElementColor color, CellModel jamSource)
        : base()
    {
        _row = row;
        _col = col;
        _bombType = bombType;
        _color = color;
        _jamSource = jamSource;
        _hitCenter = true;
    }

    /// <summary>
    /// For combos that run a blast on the cell of bombs already eliminated.
    /// </summary>
    public ElimStripedCmd WithoutCenter()
    {
        _hitCenter = false;
        return this;
    }

    public override void Start()
    {
        base.Start();
        _directions = new List<Vector2>();
        if (_bombType == BombType.Horizontal || _bombType == BombType.Cross)
        {
            _directions.Add(Vector2.left);
            _directions.Add(Vector2.right);
        }
        if (_bombType == BombType.Vertical || _bombType == BombType.Cross)
        {
            _directions.Add(Vector2.up);
            _directions.Add(Vector2.down);
        }
        if (_element != null)
        {
            Engine.Instance.SetCellRecvDelayTime(_element.range, RECV_DELAY);
        }
        _delay = _color == ElementColor.MagicMirror ? MAGIC_MIRROR_DELAY : 0f;
        _timeCount = 0;
        _distance = -1;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (_delay > 0)
        {
            _delay -= deltaTime;
            return;
        }
        if (_distance < 0)
        {
            Blast();
        }

        _timeCount += deltaTime;
        while (_timeCount >= STEP_TIME && _directions.Count > 0)
        {
            _timeCount -= STEP_TIME;
            NextStep();
        }
        if (_directions.Count == 0)
        {
            Done();
        }
    }

    private void Blast()
    {
        _distance = 0;
        RemoveSpentView(_element);
        EffectController effects = EffectController.Current;
        if (_bombType == BombType.Horizontal || _bombType == BombType.Cross)
        {
            effects.ShowHBombEffect(_color, _row, _col);
        }
        if (_bombType == BombType.Vertical || _bombType == BombType.Cross)
        {
            effects.ShowVBombEffect(_color, _row, _col);
        }
        if (_hitCenter && _element == null)
        {
            Hit(Engine.Instance.grid.GetActiveCellAt(_row, _col));
            Engine.Instance.StartSideEliminate();
        }
    }

    private void NextStep()
    {
        _distance++;
        Engine engine = Engine.Instance;
        GridModel grid = engine.grid;
        for (int i = _directions.Count - 1; i >= 0; i--)
        {
            Vector2 dir = _directions[i];
            int row = _row + (int)dir.y * _distance;
            int col = _col + (int)dir.x * _distance;
            if (!grid.IsActiveCell(row, col))
            {
                _directions.RemoveAt(i);
                continue;
            }
            engine.EliminateBorder(grid.GetBorderByKeys(2 * row - (int)dir.y, 2 * col - (int)dir.x));
            CellModel cell = grid.GetCellAt(row, col);
            if (cell == null)
            {
                continue;
            }
            bool blocked = cell.isBlockStripedBomb;
            Hit(cell);
            if (blocked)
            {
                _directions.RemoveAt(i);
            }
        }
        engine.StartSideEliminate();
    }

    private void Hit(CellModel cell)
    {
        if (cell == null)
        {
            return;
        }
        Engine engine = Engine.Instance;
        ElementColor color = cell.showedColor;
        int score = engine.EliminateCell(cell, ElimSource.Bomb, false, _jamSource);
        engine.SetCellRecvDelayTime(cell, RECV_DELAY);
        EffectController.Current.ShowElimScore(cell.row, cell.col, score, color, 1);
    }

    public override string ToString()
    {
        return "ElimStripedCmd";
    }
}
