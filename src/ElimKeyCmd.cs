using UnityEngine;
using QuabeRex.Actions;

/// <summary>
/// A key that is hit flies to the first door still waiting in order and opens it: the door leaves
/// the order and takes its last hit. With no door left the key just goes.
/// </summary>
public class ElimKeyCmd : BaseCommand
{
    private const float FLY_TIME = 0.6f;

    private ElementModel _element;

    public ElimKeyCmd(ElementModel element)
        : base()
    {
        _element = element;
    }

    public override void Start()
    {
        base.Start();
        Grid grid = LevelController.Current.currGridView;
        Element view = grid.GetElement(_element);
        if (!_element.isDead || grid.model.doorsSorted.Count == 0 || view == null)
        {
            if (view != null)
            {
                view.OnHPChange();
            }
            Engine.Instance.SetCellRecvDelayTime(_element.range, 0.334f);
            Done();
            return;
        }

        ElementModel door = grid.model.doorsSorted[0];
        grid.model.doorsSorted.RemoveAt(0);
        Engine.Instance.SetCellRecvDelayTime(_element.range, 0.334f);
        grid.RemoveFromMap(view);
        view.RunActions(
            new MTMoveTo(FLY_TIME, new Vector3(door.col, door.row, view.transform.localPosition.z)),
            new MTCallFunc(() => OnArrived(door, view)));
    }

    private void OnArrived(ElementModel door, Element keyView)
    {
        AssetUtility.PoolDestroy(keyView.gameObject);
        Engine engine = Engine.Instance;
        CellModel cell = engine.grid.GetCellAt(door.row, door.col);
        if (cell != null && cell.element == door && !door.isDead)
        {
            door.hp = 1;
            engine.EliminateCell(cell, ElimSource.Undefined);
            engine.StartSideEliminate();
        }
        Done();
    }
}
