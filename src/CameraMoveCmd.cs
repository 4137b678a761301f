using UnityEngine;
using QuabeRex.Actions;

/// <summary>
/// Moves the level camera through its next camera points, MOVE_TIME each: the viewport takes the
/// point's cells and the camera slides to centre on the point's cell. The command ends when the
/// last point is reached.
/// </summary>
public class CameraMoveCmd : BaseCommand
{
    public const float MOVE_TIME = 1f;

    private GridCameraPointConfig[] _points;
    private int _index;
    private float _timeCount;

    public CameraMoveCmd(GridCameraPointConfig[] points)
        : base()
    {
        _points = points;
    }

    public override void Start()
    {
        base.Start();
        Engine.Instance.OnCameraMoveBegan();
        _index = -1;
        NextPoint();
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        _timeCount += deltaTime;
        if (_timeCount >= MOVE_TIME)
        {
            NextPoint();
        }
    }

    private void NextPoint()
    {
        _index++;
        _timeCount = 0;
        if (_points == null || _index >= _points.Length)
        {
            if (GridCamera.current != null)
                GridCamera.current.NotifyMoveComplete();
            Done();
            return;
        }
        GridCameraPointConfig point = _points[_index];
        GridCamera camera = GridCamera.current;
        if (camera == null)
        {
            return;
        }
        GridRange range = point.cellRangeBelongToThisPoint;
        if (range != null)
        {
            camera.viewport.start = new GridPosition(range.minRow, range.minCol);
            camera.viewport.end = new GridPosition(range.maxRow, range.maxCol);
        }
        Vector3 pos = camera.transform.localPosition;
        camera.RunActions(new MTMoveTo(MOVE_TIME, new Vector3(point.col, point.row, pos.z)));
    }
}
