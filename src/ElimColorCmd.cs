/*
 * Start opens the swapped pieces' cells, runs any pending matches, settles the colour and claims
 * its targets; Update then waits out an optional conversion step and an elimination step before
 * finishing. The static claim set is shared by every instance until Reset, so Reset has to be
 * called between rounds or later blasts find nothing to claim. ElimTargets ends with
 * StartSideEliminate, so side hits follow all colour hits of this command.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A colour bomb: every piece of one colour is hit. The colour is the swapped partner's, the
/// prop's target cell's, or else the board's most common one. Swapped with a bomb or fish, the
/// pieces of that colour first turn into that special and then go off. Swapped into a match, the
/// matches go first and the colour bomb itself is spent here. Pieces already claimed by another
/// colour blast of the round are left to it.
/// </summary>
public class ElimColorCmd : BaseCommand
{
    /// <summary>
    /// Timing traced: with a swapped bomb or fish the targets convert at 0.4 s and are hit at 0.8
    /// s; otherwise they are hit at 0.4 s.
    /// </summary>
    private const float CONVERT_TIME = 0.4f;
    private const float ELIM_TIME = 0.4f;
    /// <summary>
    /// Passed to SetCellRecvDelayTime for every cell this command empties.
    /// </summary>
    private const float RECV_DELAY = 0.334f;

    /// <summary>
    /// HashSet.Add returns false for an element another blast already claimed, which is how such
    /// pieces are skipped.
    /// </summary>
    private static HashSet<ElementModel> s_claimedElements = new HashSet<ElementModel>();

    private ElementModel _colorElement;
    private ElementModel _otherElement;
    private int _row;
    private int _col;
    private ElementColor _color;
    private bool _isProp;
    private List<MatchInfo> _matchInfos;

    private List<ElementModel> _targets;
    private float _timeCount;
    private int _step;

    /// <summary>
    /// The colour stays None here and is chosen in Start.
    /// </summary>
    public ElimColorCmd(ElementModel colorElement)
        : base()
    {
        _colorElement = colorElement;
        _row = colorElement.row;
        _col = colorElement.col;
        _color = ElementColor.None;
    }

    /// <summary>
    /// A null partner leaves the colour None, so Start falls back to the board's major colour.
    /// </summary>
    public ElimColorCmd(ElementModel colorElement, ElementModel otherElement)
        : this(colorElement)
    {
        _otherElement = otherElement;
        if (otherElement != null)
        {
            _color = otherElement.color;
        }
    }

    /// <summary>
    /// No colour element is kept on this path, so claimed targets lock themselves and OpenCells
    /// does nothing for it.
    /// </summary>
    public ElimColorCmd(int row, int col, ElementColor color, bool isProp, List<MatchInfo> matchInfos)
        : base()
    {
        _row = row;
        _col = col;
        _color = color;
        _isProp = isProp;
        _matchInfos = matchInfos;
    }

    /// <summary>
    /// Clears what colour eliminations share within one round.
    /// </summary>
    public static void Reset()
    {
        s_claimedElements.Clear();
    }

    public override void Start()
    {
        base.Start();
        Engine engine = Engine.Instance;
        CellModel cell = engine.grid.GetCellAt(_row, _col);
        OpenCells(_colorElement);
        OpenCells(_otherElement);
        RemoveSpentView(_colorElement);
        RemoveSpentView(_otherElement);

        if (_matchInfos != null)
        {
            // The colour bomb of a swap into a match is spent silently, then the matches run.
            if (cell != null && cell.HasElement() && cell.element.isColorBomb)
            {
                ElementModel colorBomb = cell.element;
                engine.EliminateCell(cell, ElimSource.ColorBomb, true);
                engine.SetCellRecvDelayTime(cell, RECV_DELAY);
                RemoveSpentView(colorBomb);
            }
            engine.EliminateMatches(_matchInfos);
        }

        // Fallback order: partner's colour, then the prop cell's shown colour, then the major
        // colour.
        if (_color == ElementColor.None && _isProp && cell != null)
        {
            _color = cell.showedColor;
        }
        if (_color == ElementColor.None)
        {
            _color = engine.GetMajorColor(null);
        }

        // Only a bomb or fish partner adds the conversion step.
        bool convert = _otherElement != null && _otherElement.isComplex;
        _targets = new List<ElementModel>();
        List<ElementModel> found = engine.GetColorBombTargets(_color, null, convert);
        for (int i = 0; i < found.Count; i++)
        {
            if (s_claimedElements.Add(found[i]))
            {
                // Each claimed target is locked to the colour bomb, or to itself when there is
                // none.
                found[i].elimLocker = _colorElement != null ? _colorElement : found[i];
                _targets.Add(found[i]);
            }
        }
        // The prop's own cell is hit even when its element is not of the chosen colour, unless
        // something else already locks it.
        if (_isProp && cell != null && cell.HasElement() && !_targets.Contains(cell.element) && !cell.element.isElimLocked)
        {
            cell.element.elimLocker = cell.element;
            _targets.Add(cell.element);
        }

        if (_otherElement != null && !_otherElement.isComplex)
        {
            EffectController.Current.ShowEffectAndDestroy("Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_2", new Vector3(_col, _row, 0), 0f, 2f);
        }
        for (int i = 0; i < _targets.Count; i++)
        {
            Element view = LevelController.Current.currGridView.GetElement(_targets[i]);
            if (view != null)
            {
                view.ShowExplodeColor();
            }
        }

        _timeCount = 0;
        // Step 0 waits for conversion; step 1 skips straight to the elimination timer.
        _step = convert ? 0 : 1;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _timeCount += deltaTime;
        // The else-if keeps conversion and elimination in separate frames, and resetting the
        // counter restarts the ELIM_TIME wait from conversion.
        if (_step == 0 && _timeCount >= CONVERT_TIME)
        {
            ConvertTargets();
            _timeCount = 0;
            _step = 1;
        }
        else if (_step == 1 && _timeCount >= ELIM_TIME)
        {
            ElimTargets();
            Done();
        }
    }

    /// <summary>
    /// The cells of the swapped pieces, spent before this command, open again.
    /// </summary>
    private static void OpenCells(ElementModel element)
    {
        if (element != null)
        {
            Engine.Instance.SetCellRecvDelayTime(element.range, RECV_DELAY);
        }
    }

    /// <summary>
    /// Each target becomes the swapped special in the target's colour.
    /// </summary>
    private void ConvertTargets()
    {
        Engine engine = Engine.Instance;
        for (int i = 0; i < _targets.Count; i++)
        {
            ElementModel target = _targets[i];
            if (target.isDead)
            {
                continue;
            }
            ElementModel special;
            if (_otherElement.isFish)
            {
                special = ElementModel.CreateFish(target.color, BombType.None);
            }
            else
            {
                BombType type = (BombType)_otherElement.subType;
                if (type == BombType.Horizontal || type == BombType.Vertical)
                {
                    // Each striped target draws its own direction, so a row of converted pieces
                    // mixes horizontal and vertical.
                    type = Random.value < 0.5f ? BombType.Horizontal : BombType.Vertical;
                }
                special = ElementModel.CreateBomb(type, target.color);
            }
            special.isMadeByRainbow = true;
            // The lock moves from the old piece to its replacement, and the list slot is updated
            // so ElimTargets hits the special.
            target.elimLocker = null;
            engine.ReplaceElement(target, special, true, true);
            special.elimLocker = special;
            _targets[i] = special;
            Element view = LevelController.Current.currGridView.GetElement(special);
            if (view != null)
            {
                view.ShowBombAnim();
            }
        }
    }

    private void ElimTargets()
    {
        Engine engine = Engine.Instance;
        GridModel grid = engine.grid;
        for (int i = 0; i < _targets.Count; i++)
        {
            ElementModel target = _targets[i];
            // The lock is cleared before the skips below, so no target stays locked even if it
            // died or moved.
            target.elimLocker = null;
            if (target.isDead)
            {
                continue;
            }
            CellModel cell = grid.GetCellAt(target.row, target.col);
            // A target that moved or was replaced since being claimed is left alone.
            if (cell == null || cell.element != target)
            {
                continue;
            }
            // Read before the hit, since elimination may empty the cell.
            ElementColor color = cell.showedColor;
            int score = engine.EliminateCell(cell, ElimSource.ColorBomb);
            engine.SetCellRecvDelayTime(cell, RECV_DELAY);
            EffectController.Current.ShowElimScore(cell.row, cell.col, score, color, 1);
        }
        engine.StartSideEliminate();
    }

    public override string ToString()
    {
        return "ElimColorCmd";
    }
}
