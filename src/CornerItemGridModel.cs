using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ids of the pieces drawn on cell corners (cotton candy edges), one id per corner point. Corner
/// (r, c) is the lower-left corner of cell (r, c); its id has one bit per cotton cell around it:
/// 1 top-left (r, c - 1), 2 top-right (r, c), 4 bottom-left (r - 1, c - 1), 8 bottom-right (r - 1, c).
/// </summary>
public class CornerItemGridModel
{
    /// <summary>
    /// Builds the corner piece for an id.
    /// </summary>
    public class ItemChecker
    {
        public GameObject CreateCornerItem(int id)
        {
            return AssetUtility.InstantiatePrefab("Level/Foam/Foam" + id, true, true, true);
        }
    }

    public ItemChecker itemChecker = new ItemChecker();

    private GridModel _grid;
    private Dictionary<GridPosition, int> _ids = new Dictionary<GridPosition, int>();

    public CornerItemGridModel(GridModel grid)
    {
        _grid = grid;
        if (grid.range != null)
        {
            Refresh(grid.range);
        }
    }

    public int GetItemID(GridPosition cornerPos)
    {
        int id;
        return _ids.TryGetValue(cornerPos, out id) ? id : 0;
    }

    /// <summary>
    /// An angle is the outer corner of a cotton area: exactly one cell around it holds cotton.
    /// </summary>
    public bool isIdAngle(int id)
    {
        return id == 1 || id == 2 || id == 4 || id == 8;
    }

    /// <summary>
    /// Recomputes the corners of every cell in the range.
    /// </summary>
    public void Refresh(GridRange range)
    {
        for (int row = range.minRow; row <= range.maxRow + 1; row++)
        {
            for (int col = range.minCol; col <= range.maxCol + 1; col++)
            {
                int id = (HasCotton(row, col - 1) ? 1 : 0)
                    | (HasCotton(row, col) ? 2 : 0)
                    | (HasCotton(row - 1, col - 1) ? 4 : 0)
                    | (HasCotton(row - 1, col) ? 8 : 0);
                GridPosition pos = new GridPosition(row, col);
                if (id == 0)
                {
                    _ids.Remove(pos);
                }
                else
                {
                    _ids[pos] = id;
                }
            }
        }
    }

    private bool HasCotton(int row, int col)
    {
        CellModel cell = _grid.GetCellAt(row, col);
        return cell != null && cell.element != null && cell.element.isCottonCandy;
    }
}
