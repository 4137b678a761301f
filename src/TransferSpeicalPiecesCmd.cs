/*
 * Carries special pieces across a camera move. Start asks SpecialPieceKeeper for a map from source
 * to destination positions in the current camera target's range. It hides the source views and
 * waits for the camera's move-complete event. The handler unsubscribes first, so it runs once. It
 * then rebuilds each source element's type, subType, color and hp at its destination, plays a bomb
 * animation there and ends the command.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransferSpeicalPiecesCmd : BaseCommand 
{
    public TransferSpeicalPiecesCmd(int curTarget, GridModel gridModel, UnMatch.UnMatchHandler unmatcher)
    {
        _curCameraTarget = curTarget;
        _gridModel = gridModel;
        _grid = LevelController.Current.currGridView;
        _keeper = new SpecialPieceKeeper(gridModel, unmatcher);
    }

    public override void Start()
    {
        base.Start();

        // The target index is read from the grid's camera info at Start time rather than from the
        // constructor argument.
        int curTarget = _gridModel.cameraInfo.curCameraTarget;

        GridRange keepRange = _gridModel.cameraTargets[curTarget].cellRangeBelongToThisPoint;
        _keptPositions = _keeper.GetKeepDictionary(_gridModel.activeRange, keepRange);

        StartFly();
        // The command finishes only when this event fires, so it relies on a camera move
        // completing after Start.
        GridCamera.current.MoveCompleteEvent += OnCameraMoveComplete;
    }

    void StartFly()
    {
        foreach (var item in _keptPositions)
        {
            GridPosition key = item.Key;
            Element view = _grid.GetElement(_gridModel.cells[key.row][key.col].element);
            // Only the views are hidden; the source models stay in their cells so EndFly can copy
            // them.
            view.gameObject.SetActive(false);
        }
    }

    private void OnCameraMoveComplete(Vector3 pos)
    {
        GridCamera.current.MoveCompleteEvent -= OnCameraMoveComplete;
        EndFly();
        Done();
    }

    void EndFly()
    {
        foreach (var item in _keptPositions)
        {
            GridPosition point = item.Key;
            GridPosition targetPoint = item.Value;

            ElementModel model = _gridModel.cells[targetPoint.row][targetPoint.col].element;
            ElementModel nowElement = _gridModel.cells[point.row][point.col].element;

            // The copy keeps the source's type, subType, color and hp and fills every other
            // argument with defaults; ReplaceElement then puts it in place of the destination's
            // element.
            ElementModel backup = new ElementModel(nowElement.type, nowElement.subType, nowElement.color, nowElement.hp, 1, 1, ElementColor.None, 0, 0, QuabeRex.Utils.Direction.None);

            Engine.Instance.ReplaceElement(model, backup, true, true);

            Element view = LevelController.Current.currGridView.GetElement(backup);
            view.ShowBombAnim();
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
    }

    int _curCameraTarget;
    GridModel _gridModel;
    Grid _grid;
    SpecialPieceKeeper _keeper;
    Dictionary<GridPosition, GridPosition> _keptPositions;
}
