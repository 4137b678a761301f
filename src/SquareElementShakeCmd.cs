/*
 * Shakes elements in square rings spreading out from a position, one ring every 0.06 seconds. Each
 * step grows the ring by one cell and shakes its four sides. A side is dropped for good once its
 * line lies outside the active range, and the command ends when all four are dropped. The static
 * isCommandActive is true from Start until that point and is shared by every instance.
 */
using UnityEngine;

public class SquareElementShakeCmd : BaseCommand
{
    static readonly float shake_stepInterval = 0.06f;
    static readonly float shake_basicMagnitude = 0.06f;

    public SquareElementShakeCmd(GridPosition pos)
    {
        _startPos = pos;
        _grid = LevelController.Current.level.currentGrid;
        finishedFlags = new bool[] { true, true, true, true };
    }

    static bool _isCommandActive = false;
    public static bool isCommandActive { get { return _isCommandActive; } }
    
    public override void Start()
    {
        base.Start();
        _step = 0;
        // Starting the timer at the interval makes the first ring shake on the first Update.
        _timeCount = shake_stepInterval;
        _isCommandActive = true;
    }

    void ShakeByNextStep()
    {
        // At step s the ring spans rows and columns start - s to start + s. Each side covers 2s
        // cells, offset so the four corners are each shaken once.
        _step += 1;
        int topRow = _startPos.row - _step;
        int leftCol = _startPos.col - _step;
        int bottomRow = _startPos.row + _step;
        int rightCol = _startPos.col + _step;
        //Left line
        if(finishedFlags[0])
        finishedFlags[0] = AddTargetCellsOnRow(topRow, bottomRow - 1, leftCol);

        //Right line
        if(finishedFlags[1])
        finishedFlags[1] = AddTargetCellsOnRow(topRow + 1, bottomRow, rightCol);

        //Bottom line
        if(finishedFlags[2])
        finishedFlags[2] = AddTargetCellsOnCol(leftCol, rightCol - 1, bottomRow);

        //Top line
        if(finishedFlags[3])
        finishedFlags[3] = AddTargetCellsOnCol(leftCol + 1, rightCol, topRow);

        var i = finishedFlags[0] || finishedFlags[1] || finishedFlags[2] || finishedFlags[3];
        if (i)
        {
            // This runs each step that at least one side is still inside the grid.
            Engine.Instance.StartSideShake();
        }
        else
        {
            _isCommandActive = false;
            Done();
        }

    }

    bool AddTargetCellsOnRow(int startRow, int endRow, int col)
    {
        if (col < _grid.activeRange.minCol || col > _grid.activeRange.maxCol)
            return false;

        int row = startRow;
        for (; row <= endRow; row ++)
        {
           
            DoShake(row,col);
        }

        return true;
    }

    bool AddTargetCellsOnCol(int startCol, int endCol, int row)
    {
        if(row < _grid.activeRange.minRow || row > _grid.activeRange.maxRow)
            return false;

        int col = startCol;
        for (; col <= endCol; col ++)
        {
            DoShake(row, col);
        }
        return true;
    }

    private void DoShake(int row, int col)
    {
        // Each element is pushed along the line from the ring's centre to its cell.
        Vector2 dir = new Vector2(col - _startPos.col, row - _startPos.row).normalized;


        // The four offsets sum to zero because D = -(1 - 1.8 + 1.3)A = -0.5A. At step 1 for a cell
        // to the right, they are 0.48, -0.864, 0.624 and -0.24 along x. The factor 9 - step
        // reaches zero at step 9 and changes sign after that.
        var A = dir * (9 - _step) * shake_basicMagnitude;
        var B = -A * 1.8f;
        var C = A * 1.3f;
        var D = -(A + B + C);

        ElementShakeInfo a = new ElementShakeInfo(A, 0.2f);
        ElementShakeInfo b = new ElementShakeInfo(B, 0.2f);
        ElementShakeInfo c = new ElementShakeInfo(C, 0.2f);
        ElementShakeInfo d = new ElementShakeInfo(D, 0.3f);

        Engine.Instance.TryShakeElementOnCell(_grid.GetActiveCellAt(row, col), a,b,c,d);
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        _timeCount += deltaTime;
        if (_timeCount >= shake_stepInterval)
        {
            this.ShakeByNextStep();
            _timeCount = 0;
        }
    }

    GridModel _grid;
    GridPosition _startPos;
    bool[] finishedFlags;
    int _step;
    float _timeCount;
}
