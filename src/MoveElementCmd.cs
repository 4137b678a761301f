using UnityEngine;

/// <summary>
/// Moves one element into its target cell. The model takes the target cell when the command
/// starts; the view then slides there, speeding up while the element keeps falling from cell to
/// cell (the speed is kept in the element's moveInfo and reset when it lands). On arrival the
/// cell is closed, the element stops moving and is handed to the engine's landed list.
/// </summary>
public class MoveElementCmd : BaseCommand
{
    public const float START_SPEED = 6f;
    public const float ACCELERATION = 40f;
    public const float MAX_SPEED = 14f;

    private ElementModel _element;
    private Vector2 _direction;
    private CellModel _targetCell;
    private CellModel _generatorCell;
    private int _currRow;
    private int _currCol;
    private Vector3 _currViewPos;
    private bool _isGenCellArrived;

    public MoveElementCmd(ElementModel element, Vector2 direction, CellModel targetCell, CellModel generatorCell)
        : base()
    {
        _element = element;
        _direction = direction;
        _targetCell = targetCell;
        _generatorCell = generatorCell;
        _currRow = element.row;
        _currCol = element.col;
        _currViewPos = new Vector3(element.col, element.row, 0);
        _isGenCellArrived = generatorCell == null;
        // Marked at once, so the same element is not planned twice before the command starts.
        _element.isMoving = true;
    }

    public int currRow
    {
        get { return _currRow; }
    }

    public int currCol
    {
        get { return _currCol; }
    }

    public Vector3 currViewPos
    {
        get { return _currViewPos; }
    }

    public bool isGenCellArrived
    {
        get { return _isGenCellArrived; }
    }

    public override void Start()
    {
        base.Start();
        FollowReplacement();
        if (_element.isDead)
        {
            // Eliminated before it could leave: the waiting cell opens again.
            _element.isMoving = false;
            if (_targetCell.element == null)
            {
                _targetCell.AllowToReceive();
            }
            Arrive(false);
            return;
        }

        GridModel grid = Engine.Instance.grid;
        CellModel fromCell = grid.GetCellAt(_element.row, _element.col);
        if (fromCell != null && fromCell != _targetCell && fromCell.element == _element)
        {
            fromCell.ReplaceElement(null);
        }
        _targetCell.ReplaceElement(_element);
        _element.SetPosition(_targetCell.row, _targetCell.col);
        _element.UpdateMinPosWeight(_targetCell);
        _element.isMoving = true;
        _element.soundFlag = true;

        Element view = GetView();
        if (view != null)
        {
            _currViewPos = view.transform.localPosition;
            // A jump longer than one step (teleporter) restarts the view one step before the target.
            Vector3 target = TargetPos(_currViewPos.z);
            if (_generatorCell == null && (target - _currViewPos).sqrMagnitude > 2.01f)
            {
                _currViewPos = new Vector3(target.x - _direction.x, target.y - _direction.y, _currViewPos.z);
                view.transform.localPosition = _currViewPos;
            }
            if (_element.moveInfo.speed <= 0 && view.CanShowFallingOrDroppedAnim())
            {
                view.ShowFallingAnim(_direction);
            }
        }
        if (_element.moveInfo.speed <= 0)
        {
            _element.moveInfo.speed = START_SPEED;
        }
        _element.moveInfo.direction = _direction;
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        FollowReplacement();

        if (_element.isDead)
        {
            // Eliminated on the way: the waiting cell opens again.
            _element.isMoving = false;
            if (_targetCell.element == null || _targetCell.element == _element)
            {
                _targetCell.ReplaceElement(null);
                _targetCell.AllowToReceive();
            }
            Arrive(false);
            return;
        }

        MoveInfoStep(deltaTime);

        Element view = GetView();
        Vector3 target = TargetPos(view != null ? view.transform.localPosition.z : 0);
        Vector3 pos = view != null ? view.transform.localPosition : _currViewPos;
        float step = _element.moveInfo.distance;
        Vector3 left = target - pos;
        left.z = 0;
        float dist = left.magnitude;
        if (dist <= step)
        {
            _element.moveInfo.distance = step - dist;
            SetViewPos(view, target);
            Arrive(true);
        }
        else
        {
            _element.moveInfo.distance = 0;
            SetViewPos(view, pos + left / dist * step);
        }
    }

    /// <summary>
    /// Later cascades of a round fall faster: 10% more top speed per cascade, up to 50%.
    /// </summary>
    private static float SpeedScale()
    {
        return 1f + 0.1f * Mathf.Clamp(LevelController.Current.CollapseTimes, 0, 5);
    }

    private void MoveInfoStep(float deltaTime)
    {
        ElementModel.MoveInfo info = _element.moveInfo;
        info.speed = Mathf.Min(MAX_SPEED * SpeedScale(), info.speed + ACCELERATION * deltaTime);
        info.distance += info.speed * deltaTime;
    }

    private void Arrive(bool landed)
    {
        _currRow = _targetCell.row;
        _currCol = _targetCell.col;
        _isGenCellArrived = true;
        if (landed)
        {
            _element.isMoving = false;
            _targetCell.ForbidToReceive();
            Engine.Instance.MoveDoneElements[_element] = _direction;
        }
        Done();
    }

    /// <summary>
    /// An element replaced while moving hands its move to the new one.
    /// </summary>
    private void FollowReplacement()
    {
        while (_element.alternateElement != null && _element.alternateElement != _element)
        {
            ElementModel next = _element.alternateElement;
            _element.alternateElement = null;
            _element = next;
            _element.isMoving = true;
        }
    }

    private Element GetView()
    {
        return LevelController.Current.currGridView.GetElement(_element);
    }

    private Vector3 TargetPos(float z)
    {
        return new Vector3(_targetCell.col, _targetCell.row, z);
    }

    private void SetViewPos(Element view, Vector3 pos)
    {
        _currViewPos = pos;
        if (view != null)
        {
            view.transform.localPosition = pos;
        }
        // The model's row follows the view while a spawn is still above its generator.
        if (_generatorCell != null && !_isGenCellArrived)
        {
            _currRow = Mathf.RoundToInt(pos.y);
            _currCol = Mathf.RoundToInt(pos.x);
        }
    }

    public override string ToString()
    {
        return "MoveElementCmd";
    }
}
