/*
 * Handles a hit on a button element. If the hit does not kill it, the command runs the base start,
 * plays a shake animation on the lines leading to adjacent buttons, and finishes. If the button
 * dies, every active button with the same subType and no obstacle is gathered. They are grouped by
 * Manhattan distance from this button, and a line offset is recorded for each one. Update then
 * works through the distance groups in time steps. At each step, the lines of the next group play
 * their break animation while the current group's buttons are eliminated. Because of this, line
 * animations always run one step ahead of the eliminations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 按钮子爆炸指令
/// </summary>
public class ElimButtonElemCmd : ElimElementCmd
{
    /// <summary>
    /// Maps Manhattan distance to the cells of matching buttons at that distance.
    /// </summary>
    Dictionary<int, List<CellModel>> _buttons;
    /// <summary>
    /// Maps distance to pairs of (button position, offset toward this button), each part clamped to
    /// -1, 0 or 1.
    /// </summary>
    Dictionary<int, List<KeyValuePair<GridPosition, GridPosition>>> _buttonsLines;
    Grid _grid;
    /// <summary>
    /// Distances not yet exploded, sorted largest first so the smallest is at the end.
    /// </summary>
    List<int> _distance;
    float _timeCount;
    int _boomerId;

    const float BUTTON_CELL_RECV = 0.5f;    // 爆炸后的 cell 可接受时长
    const float BOOM_INTERVAL = 0.17f;   // 间隔时间
    /// <summary>
    /// Two-slot buffer reused for the row part and the column part of each offset.
    /// </summary>
    GridPosition[] _dirs;

    public ElimButtonElemCmd(ElementModel element, int targetIndex)
        : base(element, targetIndex)
    {
        _grid = LevelController.Current.currGridView;
        _timeCount = 0;
        _distance = new List<int>();
        _buttons = new Dictionary<int, List<CellModel>>();
        _buttonsLines = new Dictionary<int, List<KeyValuePair<GridPosition, GridPosition>>>();
        _boomerId = element.subType;
        _dirs = new GridPosition[2];
    }

    public override void Start()
    {
        if (_element.isDead)
        {
            // Cells in the dying button's range are given the receive delay, just as each later
            // batch is.
            Engine.Instance.SetCellRecvDelayTime(_element.range, BUTTON_CELL_RECV);

            _view.OnHPChange();

            if (MarkAllRelatedButtonElements())
            {
                // 从最远处开始爆炸
                BoomNextBatchLine(_distance[_distance.Count - 1]);
            }
            else
            {
                Done();
            }
        }
        else
        {
            base.Start();

            ShakeButtonLines();

            Done();
        }
    }

    /// <summary>
    /// shake button arrows
    /// </summary>
    void ShakeButtonLines()
    {
        int distance = 1;
        var grid = LevelController.Current.level.currentGrid;
        var sideDirections = Engine.SIDE_DIRECTIONS;
        for (var i = 0; i < sideDirections.Length; ++i)
        {
            // SIDE_DIRECTIONS gives x as the column step and y as the row step. This checks only
            // direct neighbours, which all sit at distance 1.
            var pos = new GridPosition(_element.row + (int)sideDirections[i].y, _element.col + (int)sideDirections[i].x);
            var cell = grid.GetActiveCellAt(pos.row, pos.col);
            if (cell == null || !cell.HasElement() || cell.element.type != ElementType.Button)
            {
                continue;
            }
            var elem = cell.element;

            MarkButtonLines(distance, elem.position, _element.position);
        }

        List<KeyValuePair<GridPosition, GridPosition>> targetLines;
        if (_buttonsLines.TryGetValue(distance, out targetLines))
        {
            for (int i = 0; i < targetLines.Count; i++)
            {
                var o = targetLines[i].Key;
                var target = targetLines[i].Value;
                _dirs[0] = new GridPosition(target.row, 0);
                _dirs[1] = new GridPosition(0, target.col);
                for (int j = 0; j < _dirs.Length; j++)
                {
                    var dir = _dirs[j];
                    var s = new GridPosition(o.row + dir.row, o.col + dir.col);
                    KeyValuePair<GridPosition, GridPosition> lineKey;

                    string anim;
                    // A negative offset puts s before o, so the pair is stored with the smaller
                    // position first in both branches. A zero part makes s equal to o, which gives
                    // a key with both ends the same.
                    if (dir.row + dir.col < 0)
                    {
                        anim = "move_r";
                        lineKey = new KeyValuePair<GridPosition, GridPosition>(s, o);
                    }
                    else
                    {
                        anim = "move_l";
                        lineKey = new KeyValuePair<GridPosition, GridPosition>(o, s);
                    }

                    Spine.Unity.SkeletonAnimation skeleton;

                    if (_grid.buttonLines.TryGetValue(lineKey, out skeleton))
                    {
                        skeleton.AnimationState.SetAnimation(0, anim, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 找到所有同色的按钮并排序
    /// </summary>
    bool MarkAllRelatedButtonElements()
    {
        // If nothing matches, a null result sends Start straight to Done.
        var cells = Engine.Instance.GetActiveCells(LevelController.Current.level.currentGrid, VerifyButtonWithSameId, false, int.MaxValue);

        if (cells == null) return false;

        for (int i = 0; i < cells.Length; i++)
        {
            var element = cells[i].element;
            // The lock is held until BoomNextBatch reaches this button.
            element.elimLocker = _element;
            // Example: this button at (2,5) and a match at (4,2) gives a distance of 2 + 3 = 5.
            var distance = Math.Abs(element.row - _element.row) + Math.Abs(element.col - _element.col);
            if (!_buttons.ContainsKey(distance))
            {
                _buttons.Add(distance, new List<CellModel>());
            }
            _buttons[distance].Add(cells[i]);
            if (!_distance.Contains(distance))
            {
                _distance.Add(distance);
            }

            MarkButtonLines(distance, element.position, _element.position);
        }

        // 从大到小排序
        _distance.Sort((int x, int y) => { return y.CompareTo(x); });

        return true;
    }

    void MarkButtonLines(int distance, GridPosition target, GridPosition start)
    {
        List<KeyValuePair<GridPosition, GridPosition>> lines;
        if (!_buttonsLines.TryGetValue(distance, out lines))
        {
            lines = new List<KeyValuePair<GridPosition, GridPosition>>();
            _buttonsLines.Add(distance, lines);
        }

        var dx = start.col - target.col;
        var dy = start.row - target.row;
        // Each difference is reduced to its sign. For example, start col 5 and target col 2 give
        // dx = 3, which becomes 1. Equal rows give dy = 0, so the offset is (0,1).
        if (Math.Abs(dx) > 1)
        {
            dx /= Math.Abs(dx);
        }
        if (Math.Abs(dy) > 1)
        {
            dy /= Math.Abs(dy);
        }
        var moveOffset = new GridPosition(dy, dx);
        lines.Add(new KeyValuePair<GridPosition, GridPosition>(target, moveOffset));

    }

    /// <summary>
    /// 是否匹配按钮及按钮 Id
    /// </summary>
    bool VerifyButtonWithSameId(CellModel cell)
    {
        // Only the subType is compared, not the type, and a button covered by an obstacle is
        // skipped.
        if (!cell.HasObstacle() && cell.HasElement() &&
                cell.element.isButton &&
            cell.element.subType == _boomerId)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 炸下一批按钮
    /// </summary>
    /// <param name="distance"></param>
    void BoomNextBatch(int distance)
    {
        var batches = _buttons[distance];

        for (int i = 0; i < batches.Count; i++)
        {
            var element = batches[i].element;
            element.elimLocker = null;
            var hp = element.hp;
            // Setting hp to 1 before EliminateCell makes this one hit finish the button, whatever
            // hp it had.
            element.hp = 1;

            Engine.Instance.EliminateCell(batches[i], ElimSource.Undefined, true, null, null);

            // 范围内的元素不可接受爆炸
            Engine.Instance.SetCellRecvDelayTime(element.range, BUTTON_CELL_RECV);

            var elemView = _grid.GetElement(element);
            // The hp from before elimination is stored as lastHp, so OnHPChange has the old value
            // to work from.
            element.lastHp = hp;
            elemView.OnHPChange();
        }
    }


    void BoomNextBatchLine(int distance)
    {
        var batches = _buttonsLines[distance];
        for (int i = 0; i < batches.Count; i++)
        {
            var o = batches[i].Key;
            var target = batches[i].Value;
            // Example: key (2,2) with offset (0,1) gives a row probe at (2,2) and a column probe
            // at (2,3). The column probe finds the line stored under ((2,2),(2,3)) and plays
            // "break_l".
            _dirs[0] = new GridPosition(target.row, 0);
            _dirs[1] = new GridPosition(0, target.col);
            for (int j = 0; j < _dirs.Length; j++)
            {
                var dir = _dirs[j];
                var s = new GridPosition(o.row + dir.row, o.col + dir.col);
                KeyValuePair<GridPosition, GridPosition> lineKey;

                string anim;
                if (dir.row + dir.col < 0)
                {
                    anim = "break_r";
                    lineKey = new KeyValuePair<GridPosition,GridPosition>(s,o );
                }
                else
                {
                    anim = "break_l";
                    lineKey = new KeyValuePair<GridPosition,GridPosition>(o, s);
                }

                Spine.Unity.SkeletonAnimation skeleton;

                if (_grid.buttonLines.TryGetValue(lineKey, out skeleton))
                {
                    skeleton.AnimationState.SetAnimation(0, anim, false);
                    // The line's parent object is destroyed 0.45s after the break animation
                    // starts.
                    QuabeRex.Actions.MTActionExtension.RunActions(skeleton.transform.parent.gameObject,
                        new QuabeRex.Actions.MTDelayTime(0.45f), new QuabeRex.Actions.MTDestroy(0f));
                }
            }
        }
    }

    public override void Update(float deltaTime)
    {
        if (_isDone) return;

        _timeCount += deltaTime;

        if (_timeCount > BOOM_INTERVAL)
        {
            // count is the index of the smallest distance left, and lindex is the index of the
            // next-larger one. That next group's lines start breaking one step before its buttons
            // go.
            var count = _distance.Count - 1;

            // 开始下一批爆炸
            var lindex = count - 1;
            if (lindex >= 0)
            {
                BoomNextBatchLine(_distance[lindex]);
            }

            if (count >= 0)
            {
                _timeCount = 0;
                BoomNextBatch(_distance[count]);

                // Removing the last entry moves the next-larger distance to the end for the
                // following step.
                _distance.RemoveAt(count);
            }

            // The command finishes on the same step that eliminates the last group, so it waits no
            // extra interval afterwards.
            if (_distance.Count == 0)
            {
                Done();
            }
        }
    }

    public override string ToString()
    {
        return string.Format("[ElimButtonElemCmd]");
    }
}
