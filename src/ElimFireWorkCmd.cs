using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each hit on a firework shows its break and fires one rocket. The rocket goes for the cell the
/// shared finders rank highest (the first positive finder value counts), preferring cells no
/// rocket of the round is heading for; ties are random. It lands FLY_TIME later with a firework
/// hit on that cell.
/// </summary>
public class ElimFireWorkCmd : BaseCommand
{
    private const float FLY_TIME = 0.5f;
    private const int UNMARKED_CELL_BONUS = 2000;
    private const float RECV_DELAY = 0.334f;

    private static HashSet<CellModel> s_markedCells = new HashSet<CellModel>();
    private static int s_sharedElimCount = 0;

    private ElementModel _element;
    private int _targetIndex;
    private List<TargetFinder> _finders;

    private CellModel _target;
    private float _timeCount;

    public ElimFireWorkCmd(ElementModel element, int targetIndex, List<TargetFinder> finders)
        : base()
    {
        _element = element;
        _targetIndex = targetIndex;
        _finders = finders;
    }

    public static int sharedElimCount
    {
        get { return s_sharedElimCount; }
        set { s_sharedElimCount = value; }
    }

    public static void ClearMarkedCells()
    {
        s_markedCells.Clear();
    }

    /// <summary>
    /// A rocket can hit a cell whose obstacle, or else whose element, a bomb or firework can
    /// break: alive, not locked, not a firework, not a trigger piece about to go off.
    /// </summary>
    public static bool VerifyFireWorkTargetFilter(CellModel cell)
    {
        if (cell == null)
        {
            return false;
        }
        ObstacleModel obstacle = cell.obstacle;
        if (obstacle != null)
        {
            return !obstacle.isDead && !obstacle.isElimLocked && obstacle.isElimByBomb;
        }
        ElementModel element = cell.element;
        return element != null && !element.isDead && !element.isElimLocked
            && (element.isElimByFireWork || element.isElimByBomb)
            && element.type != ElementType.FireWork && !element.isReadyToTrigger;
    }

    public override void Start()
    {
        base.Start();
        Element view = LevelController.Current.currGridView.GetElement(_element);
        if (view != null && _element.lastHp != _element.hp)
        {
            view.OnHPChange();
        }
        if (_element.isDead)
        {
            Engine.Instance.SetCellRecvDelayTime(_element.range, RECV_DELAY);
        }

        _target = FindTarget();
        if (_target != null)
        {
            s_markedCells.Add(_target);
            SoundManager.Instance.PlayFireworkSound(SoundManager.FireworkSoundType.Explore1);
        }
        _timeCount = 0;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _timeCount += deltaTime;
        if (_target == null)
        {
            Done();
            return;
        }
        if (_timeCount >= FLY_TIME)
        {
            Land();
            Done();
        }
    }

    private CellModel FindTarget()
    {
        Engine engine = Engine.Instance;
        CellModel[] cells = engine.GetActiveCells(engine.grid, VerifyFireWorkTargetFilter, true);
        if (cells == null)
        {
            return null;
        }
        CellModel source = engine.grid.GetCellAt(_element.row, _element.col);
        if (_finders != null)
        {
            for (int i = 0; i < _finders.Count; i++)
            {
                _finders[i].Setup();
            }
        }
        CellModel best = null;
        int bestPriority = int.MinValue;
        for (int i = 0; i < cells.Length; i++)
        {
            int priority = s_markedCells.Contains(cells[i]) ? 0 : UNMARKED_CELL_BONUS;
            if (_finders != null)
            {
                for (int j = 0; j < _finders.Count; j++)
                {
                    int value = _finders[j].GetCellPriority(cells[i], source);
                    if (value > 0)
                    {
                        priority += value;
                        break;
                    }
                }
            }
            if (priority > bestPriority)
            {
                bestPriority = priority;
                best = cells[i];
            }
        }
        return best;
    }

    private void Land()
    {
        s_markedCells.Remove(_target);
        Engine engine = Engine.Instance;
        ElementColor color = _target.showedColor;
        int score = engine.EliminateCell(_target, ElimSource.FireWork);
        engine.SetCellRecvDelayTime(_target, RECV_DELAY);
        EffectController.Current.ShowElimScore(_target.row, _target.col, score, color, 1);
        s_sharedElimCount++;
        engine.StartSideEliminate();
    }
}
