/// <summary>
/// A rectangle of cells starting at (minRow, minCol) and spanning rowSpan rows and colSpan
/// columns; max values are inclusive.
/// </summary>
public class GridRange
{
    /// <summary>
    /// Sentinel at (-1, -1) with zero spans; its maxRow and maxCol come out as -2, below its min
    /// values, so it contains no cell.
    /// </summary>
    public static readonly GridRange invalid = new GridRange(-1, -1, 0, 0);

    private int _minRow;
    private int _minCol;
    private int _rowSpan;
    private int _colSpan;

    public GridRange(int row, int col, int rowSpan, int colSpan)
    {
        _minRow = row;
        _minCol = col;
        _rowSpan = rowSpan;
        _colSpan = colSpan;
    }

    /// <summary>
    /// The smallest range holding both positions, in any order.
    /// </summary>
    public static GridRange Get(GridPosition pos1, GridPosition pos2)
    {
        // Example: (4, 1) and (2, 5) give min (2, 1) and max (4, 5), so the range spans 3 rows and
        // 5 columns.
        int minRow = System.Math.Min(pos1.row, pos2.row);
        int minCol = System.Math.Min(pos1.col, pos2.col);
        int maxRow = System.Math.Max(pos1.row, pos2.row);
        int maxCol = System.Math.Max(pos1.col, pos2.col);
        return new GridRange(minRow, minCol, maxRow - minRow + 1, maxCol - minCol + 1);
    }

    public int minRow
    {
        get { return _minRow; }
    }

    public int minCol
    {
        get { return _minCol; }
    }

    public int maxRow
    {
        // Inclusive end: starting at row 2 with 3 rows ends at row 4; a zero span gives a max one
        // below the min, which leaves the range empty.
        get { return _minRow + _rowSpan - 1; }
    }

    public int maxCol
    {
        get { return _minCol + _colSpan - 1; }
    }

    public int rowSpan
    {
        get { return _rowSpan; }
    }

    public int colSpan
    {
        get { return _colSpan; }
    }

    public bool Contains(int row, int col)
    {
        return row >= minRow && row <= maxRow && col >= minCol && col <= maxCol;
    }

    public bool Contains(GridPosition pos)
    {
        // A null position counts as outside every range rather than raising an error.
        return pos != null && Contains(pos.row, pos.col);
    }

    public bool Contains(GridRange range)
    {
        // Compares only the four edges, so the other range counts as inside when each of its edges
        // lies within or on this range's edges.
        return range != null
            && range.minRow >= minRow && range.maxRow <= maxRow
            && range.minCol >= minCol && range.maxCol <= maxCol;
    }

    public override string ToString()
    {
        // Prints the start and the spans, not the max values, e.g. [2,1 3x5].
        return string.Format("[{0},{1} {2}x{3}]", _minRow, _minCol, _rowSpan, _colSpan);
    }
}
