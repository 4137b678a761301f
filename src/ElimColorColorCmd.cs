/*
 * Start opens the spent bombs' cells, removes their views, plays the effects and sets a countdown.
 * Each Update lowers the countdown, and once it reaches zero Blast eliminates every cell of the
 * active range and the command ends. The match-info form has no elements and starts its countdown
 * at zero, so it blasts on its first Update.
 */
using UnityEngine;

/// <summary>
/// Two colour bombs swapped together (or a spent 2x2 big bomb): after the combination effect the
/// whole active board takes a hit. The magic-mirror version goes off at once.
/// </summary>
public class ElimColorColorCmd : BaseCommand
{
    /// <summary>
    /// Time between the start of the combination effect and the board blast for a swapped pair.
    /// </summary>
    private const float BLAST_DELAY = 2.1f;
    /// <summary>
    /// Given both to the spent bombs' cells and to every blasted cell through SetCellRecvDelayTime.
    /// </summary>
    private const float RECV_DELAY = 0.5f;

    private ElementModel _element1;
    private ElementModel _element2;
    private MatchInfo _matchInfo;

    private float _delay;

    public ElimColorColorCmd(ElementModel element)
        : base()
    {
        _element1 = element;
    }

    public ElimColorColorCmd(ElementModel element1, ElementModel element2)
        : base()
    {
        _element1 = element1;
        _element2 = element2;
    }

    public ElimColorColorCmd(MatchInfo matchInfo)
        : base()
    {
        _matchInfo = matchInfo;
    }

    public override void Start()
    {
        base.Start();
        Vector3 pos;
        OpenCells(_element1);
        OpenCells(_element2);
        RemoveSpentView(_element1);
        RemoveSpentView(_element2);
        EffectController effects = EffectController.Current;
        if (_matchInfo != null)
        {
            // The fixed complex cell is preferred; without it the first matched cell is used, so
            // matchCells must not be empty in that case.
            CellModel center = _matchInfo.complexFixedCell != null ? _matchInfo.complexFixedCell : _matchInfo.matchCells[0];
            pos = new Vector3(center.col, center.row, 0);
            effects.ShowColorWithColorExplosionMagicMirror(pos);
            _delay = 0f;
        }
        else
        {
            ElementModel at = _element2 != null ? _element2 : _element1;
            GridRange range = at.range;
            // The centre of the range, e.g. rows 4 to 5 and cols 2 to 3 give (2.5, 4.5); x is the
            // column, y the row.
            pos = new Vector3((range.minCol + range.maxCol) * 0.5f, (range.minRow + range.maxRow) * 0.5f, 0);
            effects.ShowColorWithColorCombination(pos);
            effects.ShowColorWithColorExplosion(pos);
            SoundManager.Instance.UsePropColorBomb();
            _delay = BLAST_DELAY;
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        // E.g. 2.1 with steps of 0.5 goes 1.6, 1.1, 0.6, 0.1, then -0.4, so the blast lands on the
        // fifth Update.
        _delay -= deltaTime;
        if (_delay <= 0)
        {
            Blast();
            Done();
        }
    }

    /// <summary>
    /// The cells of the spent bombs open again.
    /// </summary>
    private static void OpenCells(ElementModel element)
    {
        if (element != null)
        {
            Engine.Instance.SetCellRecvDelayTime(element.range, RECV_DELAY);
        }
    }

    private void Blast()
    {
        Engine engine = Engine.Instance;
        GridModel grid = engine.grid;
        GridRange range = grid.activeRange;
        for (int row = range.minRow; row <= range.maxRow; row++)
        {
            for (int col = range.minCol; col <= range.maxCol; col++)
            {
                CellModel cell = grid.GetCellAt(row, col);
                if (cell == null)
                {
                    continue;
                }
                // Read before EliminateCell, so the score shown uses the colour the cell had
                // before the hit.
                ElementColor color = cell.showedColor;
                int score = engine.EliminateCell(cell, ElimSource.Bomb);
                engine.SetCellRecvDelayTime(cell, RECV_DELAY);
                EffectController.Current.ShowElimScore(row, col, score, color, 1);
            }
        }
        engine.StartSideEliminate();
    }
}
