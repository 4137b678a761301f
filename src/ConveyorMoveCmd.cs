using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Actions;

/// <summary>
/// Each running belt carries what lies on its cells (element and obstacle) one cell along; the
/// piece on the last cell comes round to the first. The views slide for MOVE_TIME.
/// </summary>
public class ConveyorMoveCmd : BaseCommand
{
    public const float CONVEYOR_MOVE_START_DELAY = 0.2f;
    private const float MOVE_TIME = 0.3f;

    private List<ConveyorBelt> _conveyorBelts;
    private float _timeCount;

    public ConveyorMoveCmd(List<ConveyorBelt> conveyorBelts)
        : base()
    {
        _conveyorBelts = conveyorBelts;
    }

    public override void Start()
    {
        base.Start();
        Engine engine = Engine.Instance;
        for (int b = 0; b < _conveyorBelts.Count; b++)
        {
            List<CellModel> cells = _conveyorBelts[b].conveyorCells;
            for (int i = cells.Count - 1; i > 0; i--)
            {
                engine.SwapCell(cells[i], cells[i - 1], true, true);
            }
            for (int i = 0; i < cells.Count; i++)
            {
                SlideViews(cells[i], MOVE_TIME);
            }
        }
        _timeCount = 0;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _timeCount += deltaTime;
        if (_timeCount >= MOVE_TIME)
        {
            Done();
        }
    }

    /// <summary>
    /// Slides the views of the cell's element and obstacle to the cell.
    /// </summary>
    public static void SlideViews(CellModel cell, float time)
    {
        Grid grid = LevelController.Current.currGridView;
        ItemView view;
        if (cell.element != null && grid.items.TryGetValue(cell.element, out view))
        {
            Slide(view, cell, time);
        }
        if (cell.obstacle != null && grid.items.TryGetValue(cell.obstacle, out view))
        {
            Slide(view, cell, time);
        }
    }

    private static void Slide(ItemView view, CellModel cell, float time)
    {
        view.RunActions(new MTMoveTo(time, new Vector3(cell.col, cell.row, view.transform.localPosition.z)));
    }
}
