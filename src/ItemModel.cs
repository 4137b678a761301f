/*
 * Abstract base for anything placed on the board grid. It holds the anchor row and column, the
 * span in cells, and hit points that are clamped to [0, maxHp] while remembering the previous
 * value. It also holds a set of capability flags that subclasses set in their constructors and
 * expose through read-only properties, some of them virtual so subclasses can override them.
 * Elimination can be blocked by pointing elimLocker at another item. OnEliminate is meant to be
 * called after hp drops, so a dead item can block its cells from being eliminated again for a
 * short time.
 */
using UnityEngine;

public abstract class ItemModel
{
    #region modle
    protected string _name = "ItemModel";

    /// <summary>
    /// Row and column default to -1 until SetPosition, the position setter or the row/col setters
    /// assign a cell.
    /// </summary>
    protected int _row = -1;
    protected int _col = -1;
    protected int _rowSpan = 1;
    protected int _colSpan = 1;

    /// <summary>
    /// maxHp stays at 1 unless a subclass raises it. The hp setter clamps against it, so it must be
    /// set before hp is written through the property.
    /// </summary>
    protected int _maxHp = 1;
    protected int _hp = 1;
    protected int _lastHp = 1;

    /// <summary>
    /// When true, the hp setter ignores every write, so the item's hp can never change through the
    /// property.
    /// </summary>
    protected bool _isSteady = false; // no property
    protected bool _isExitable = false; // exit
    protected bool _isSwappable = false; // swap
    protected bool _isMovable = false; // move
    protected bool _isMatchElement = false; // match
    protected bool _isElimByMatch = false; // match elim
    protected bool _isSideElimByMatch = false; // side elim by match 
    /// <summary>
    /// Has no initializer, so it defaults to false. It can only be read, and it is folded into
    /// isSideElimByMatch.
    /// </summary>
    protected bool _isSideElimByPoint; // side Eiim by point
    protected bool _isElimByBomb = false; // bomb elim
    protected bool _isElimOnUpDead = false; // up dead elim
    protected bool _isElimBySideElimUp = false; // side elim :bomb elim:
    protected bool _isElimByMatchElimDown = false; // down dead elim by match
    protected bool _isElimBySideElimDown = false; // down dead
    protected bool _isBlockStripedBomb = false; // bomb block
    protected bool _isCoverColor = false; // stop dye and elim
    protected bool _isPassElim = false; // show elim
    protected bool _isReverse = false; // other side
    protected bool _isInvincible = false; // not receive hp,bomb,anything
    protected bool _isElimByFireWork = false;
    protected bool _isSupportMoveToLawnmower = false;
    protected bool _isBlockConveyor = false;

    /// <summary>
    /// Read only by OnEliminate. A value of zero or less means no receive delay is requested.
    /// </summary>
    public float forbiddenRecieveDelayTime = 0;		// 这也格子一段时间内阻止再次消除

    //properties
    public bool isBlockConveyor
    {
        get{ return _isBlockConveyor; }
    }
    public string name
    {
        get { return _name; }
    }
    public int row
    {
        get { return _row; }
        set { _row = value;}
    }
    public int col
    {
        get { return _col; }
        set { _col = value; }
    }
    /// <summary>
    /// Built from _row and _col on every read. The setter writes both fields at once, the same as
    /// SetPosition.
    /// </summary>
    public GridPosition position
    {
        get
        {
            return new GridPosition(_row, _col);
        }
        set
        {
            _row = value.row;
            _col = value.col;
        }
    }
    public int rowSpan
    {
        get { return _rowSpan; }
        set { _rowSpan = value; }
    }
    public int colSpan
    {
        get { return _colSpan; }
        set { _colSpan = value; }
    }
    public bool isRanged
    {
        // True when the item covers more than one cell. For example, a 2x1 item gives 2 > 1 and is
        // true, while a 1x1 item is false.
        get { return _colSpan * _rowSpan > 1; }
    }
    public GridSize size
    {
        get { return new GridSize(_rowSpan, _colSpan); }
        set { _rowSpan = value.rowSpan; _colSpan = value.colSpan; }
    }
    public GridRange range
    {
        // Combines the anchor position with the span, so multi-cell items report every cell they
        // occupy.
        get { return new GridRange(_row, _col, _rowSpan, _colSpan); }
    }
    public int hp
    {
        get { return _hp; }
        set
        {
            // Steady items skip the write entirely. Otherwise the value is clamped and lastHp
            // moves only on a real change. For example, with maxHp 3 and hp 3, setting 5 clamps to
            // 3 and nothing changes; setting -2 clamps to 0, so lastHp becomes 3 and hp becomes 0.
            if (!_isSteady)
            {
                value = Mathf.Max(0, Mathf.Min(_maxHp, value));
                if (_hp != value)
                {
                    _lastHp = _hp;
                    _hp = value;
                }
            }
        }
    }
    public void OnEliminate()
    {
        // Acts only when the item is dead and has a positive delay. In that case it asks the
        // engine to block receiving on every cell of the item's range for that long.
        if(this.isDead && this.forbiddenRecieveDelayTime > 0)
        {
            Engine.Instance.SetCellRecvDelayTime(this.range, this.forbiddenRecieveDelayTime);
        }
    }
    public int maxHp
    {
        get { return _maxHp; }
    }
    public int lastHp
    {
        get { return _lastHp; }
        // Writable so callers can resync lastHp after reading the difference.
        set { _lastHp = value; }
    }
    public bool isDead
    {
        get {
            // Because the setter never goes below 0, this is normally hp == 0. Subclass
            // constructors can still write _hp directly.
            return _hp <= 0;
        }
    }
    public bool isSteady
    {
        get { return _isSteady; }
    }
    public bool isExitable
    {
        get { return _isExitable; }
    }
    public virtual bool isSwappable
    {
        get { return _isSwappable; }
    }
    public virtual bool isMovable
    {
        get { return _isMovable; }
    }
    public bool isMatchElement
    {
        get { return _isMatchElement; }
    }
    public virtual bool isElimByMatch
    {
        get { return _isElimByMatch; }
    }
    public virtual bool isSideElimByMatch
    {
        // The getter ORs in the point flag, but the setter changes only the match flag. Writing
        // false therefore still reads true when _isSideElimByPoint is set.
        get { return (_isSideElimByPoint || _isSideElimByMatch);}
        set { _isSideElimByMatch = value; }
    }
    public bool isSideElimByPoint
    {
        get { return this._isSideElimByPoint; }
    }
    public virtual bool isElimByBomb
    {
        get { return _isElimByBomb;}
    }

    public virtual bool isElimByFireWork {
        get { return _isElimByFireWork;}
    }

    public virtual bool isSupportMoveToLawnmower {
        get { return _isSupportMoveToLawnmower;}
    }

    public bool isInvincible
    {
        get { return _isInvincible; }
        set { _isInvincible = value; }
    }
    public bool isElimOnUpDead
    {
        get { return _isElimOnUpDead;}
    }
    public bool isElimBySideElimUp
    {
        get { return _isElimBySideElimUp;}
    }
    public bool isElimByMatchElimDown
    {
        get { return _isElimByMatchElimDown;}
    }
    public bool isElimBySideElimDown
    {
        get { return _isElimBySideElimDown;}
    }
    public bool isCoverColor
    {
        get { return _isCoverColor;}
    }
    public bool isBlockStripedBomb
    {
        get { return _isBlockStripedBomb;}
    }
    public bool isPassElim
    {
        get { return _isPassElim;}
    }
    public bool isReverse
    {
        get { return _isReverse;}
    }
    /// <summary>
    /// Any non-null locker marks this item as elimination-locked, as reported by isElimLocked.
    /// </summary>
    ItemModel _elimLocker = null;
    public ItemModel elimLocker
    {
        get { return _elimLocker;}
        set { _elimLocker = value; }
    }
    public bool isElimLocked
    {
        get { return _elimLocker != null; }
    }
    #endregion

    #region methods
    public void SetPosition(int row, int col)
    {
        _row = row;
        _col = col;
    }
    public void SetSize(int rowSpan, int colSpan)
    {
        _rowSpan = rowSpan;
        _colSpan = colSpan;
    }
    /// <summary>
    /// Determines whether this element can use certain prop
    /// </summary>
    /// <param name="propType">Prop type</param>
    public virtual bool CanUseProp(PropsType propType)
    {
        return false;
    }

    public override string ToString()
    {
        // Uses the anchor only. For example, row 2 and column 5 give "Item2_5".
        return "Item" + _row + "_" + _col;
    }
    #endregion
}
