/// <summary>
/// A row and column on the grid. Two positions are equal when both values are.
/// </summary>
public class GridPosition
{
    /// <summary>
    /// Sentinel at (-1, -1); == and Equals compare values, so any other position built as (-1, -1)
    /// also matches it.
    /// </summary>
    public static readonly GridPosition invalid = new GridPosition(-1, -1);

    public int row;
    public int col;

    public GridPosition(int row, int col)
    {
        this.row = row;
        this.col = col;
    }

    /// <summary>
    /// Manhattan distance, e.g. (1, 1) to (3, 2) gives 3.
    /// </summary>
    public int DistanceTo(int row, int col)
    {
        return System.Math.Abs(this.row - row) + System.Math.Abs(this.col - col);
    }

    /// <summary>
    /// Returns false for null or any object that is not a GridPosition, so comparing with other
    /// types never throws.
    /// </summary>
    public override bool Equals(object obj)
    {
        GridPosition other = obj as GridPosition;
        return !ReferenceEquals(other, null) && other.row == row && other.col == col;
    }

    public override int GetHashCode()
    {
        // Equal positions always give equal hashes, as Equals requires; for example (2, 3) hashes
        // to 2 * 10007 + 3 = 20017.
        return row * 10007 + col;
    }

    public static bool operator ==(GridPosition a, GridPosition b)
    {
        // Treats two nulls or the same instance as equal before the null checks, so the field
        // reads below never touch null.
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return false;
        }
        return a.row == b.row && a.col == b.col;
    }

    public static bool operator !=(GridPosition a, GridPosition b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return "(" + row + ", " + col + ")";
    }
}
