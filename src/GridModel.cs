using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

/// <summary>
/// Model of one board: its cells (cells[row][col]), borders, the active range the camera shows
/// and the special pieces the engine walks each round. Border keys are in half-cell units:
/// the border between (r, c) and (r, c + 1) has key1 = 2r and key2 = 2c + 1, so the border
/// between two neighbours is keyed by the sums of their rows and of their columns.
/// </summary>
public class GridModel
{
    /// <summary>
    /// Where the camera is in the grid's sequence of camera targets.
    /// </summary>
    public class CameraInfo
    {
        public int curCameraTarget;
        public bool IsScrollType;

        public GridCameraPointConfig GetNextSegment(GridModel grid)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A camera target and the cells that belong to it.
    /// </summary>
    public class CameraPointInfo
    {
        public GridRange cellRangeBelongToThisPoint;

        public CameraPointInfo(GridRange cellRangeBelongToThisPoint)
        {
            this.cellRangeBelongToThisPoint = cellRangeBelongToThisPoint;
        }
    }

    public int id;
    public int rowSpan;
    public int colSpan;
    public GridRange range;
    public GridRange activeRange;
    public List<List<CellModel>> cells = new List<List<CellModel>>();
    public Dictionary<int, Dictionary<int, BorderModel>> borders = new Dictionary<int, Dictionary<int, BorderModel>>();
    public List<CellModel> heads = new List<CellModel>();
    public List<CellModel> tails = new List<CellModel>();
    public List<CellModel> exits = new List<CellModel>();
    public List<CellModel> climbers = new List<CellModel>();
    public List<CollectionModel> collections = new List<CollectionModel>();
    public List<ConveyorBelt> conveyorBelts = new List<ConveyorBelt>();
    public List<OutBubbleNozzleModel> outBubbleNozzles = new List<OutBubbleNozzleModel>();
    public List<ElementModel> doorsSorted = new List<ElementModel>();
    public LinkedList<ElementModel> telephoneSorted = new LinkedList<ElementModel>();
    public LinkedListNode<ElementModel> telephoneCurrent;
    public int maxActiveFlyMobNum;
    public int maxHoneyNum;
    public CameraInfo cameraInfo = new CameraInfo();
    public int[] cameraSequenceLevelBegin = new int[0];
    public Dictionary<int, CameraPointInfo> cameraTargets = new Dictionary<int, CameraPointInfo>();
    public CornerItemGridModel cornerModel;
    public ToyTrainModel trainModel;
    public WaterModel water;

    public static GridModel Create(GridConfig conf)
    {
        throw new NotImplementedException();
    }

    #region cells
    public CellModel GetCellAt(int row, int col)
    {
        if (row < 0 || col < 0 || row >= cells.Count)
        {
            return null;
        }
        List<CellModel> cellRow = cells[row];
        if (cellRow == null || col >= cellRow.Count)
        {
            return null;
        }
        return cellRow[col];
    }

    public CellModel GetCellAt(GridPosition pos)
    {
        if (pos == null)
        {
            return null;
        }
        return GetCellAt(pos.row, pos.col);
    }

    public bool IsValidCell(int row, int col)
    {
        return GetCellAt(row, col) != null;
    }

    public bool IsActiveCell(int row, int col)
    {
        return activeRange != null && activeRange.Contains(row, col);
    }

    public bool IsActiveCell(CellModel cell)
    {
        return cell != null && IsActiveCell(cell.row, cell.col);
    }

    public CellModel GetActiveCellAt(int row, int col)
    {
        if (!IsActiveCell(row, col))
        {
            return null;
        }
        return GetCellAt(row, col);
    }

    /// <summary>
    /// The cell one step from (row, col); direction.x moves columns and direction.y rows.
    /// </summary>
    public CellModel GetCellByDirection(int row, int col, Vector2 direction)
    {
        return GetCellAt(row + (int)direction.y, col + (int)direction.x);
    }

    public CellModel GetActiveCellByDirection(int row, int col, Vector2 direction)
    {
        return GetActiveCellAt(row + (int)direction.y, col + (int)direction.x);
    }

    public void InitPosWeights()
    {
        throw new NotImplementedException();
    }

    public void CleanAddition(CellModel cell)
    {
        throw new NotImplementedException();
    }

    public void UpdateWaterLevel()
    {
        throw new NotImplementedException();
    }
    #endregion

    #region borders
    public BorderModel GetBorderByKeys(int key1, int key2)
    {
        Dictionary<int, BorderModel> line;
        BorderModel border;
        if (borders.TryGetValue(key1, out line) && line.TryGetValue(key2, out border))
        {
            return border;
        }
        return null;
    }

    /// <summary>
    /// The border on one side of a cell; Up is row + 1.
    /// </summary>
    public BorderModel GetBorder(int row, int col, Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return GetBorderByKeys(2 * row + 1, 2 * col);
            case Direction.Down:
                return GetBorderByKeys(2 * row - 1, 2 * col);
            case Direction.Right:
                return GetBorderByKeys(2 * row, 2 * col + 1);
            case Direction.Left:
                return GetBorderByKeys(2 * row, 2 * col - 1);
        }
        return null;
    }

    public void RemoveBorder(int key1, int key2)
    {
        Dictionary<int, BorderModel> line;
        if (borders.TryGetValue(key1, out line))
        {
            line.Remove(key2);
            if (line.Count == 0)
            {
                borders.Remove(key1);
            }
        }
    }

    public bool IsBorderBlock(int row, int col, Direction direction)
    {
        return GetBorder(row, col, direction) != null;
    }

    /// <summary>
    /// Side neighbours are blocked by the border between them. Diagonal neighbours are blocked
    /// only when both two-step paths round the corner are.
    /// </summary>
    public bool IsBorderBlock(CellModel cell1, CellModel cell2)
    {
        if (cell1 == null || cell2 == null)
        {
            return false;
        }
        int dr = cell2.row - cell1.row;
        int dc = cell2.col - cell1.col;
        if (Math.Abs(dr) + Math.Abs(dc) == 1)
        {
            return GetBorderByKeys(cell1.row + cell2.row, cell1.col + cell2.col) != null;
        }
        if (Math.Abs(dr) == 1 && Math.Abs(dc) == 1)
        {
            bool viaRow = GetBorderByKeys(2 * cell1.row, 2 * cell1.col + dc) != null
                || GetBorderByKeys(cell1.row + cell2.row, 2 * cell2.col) != null;
            bool viaCol = GetBorderByKeys(cell1.row + cell2.row, 2 * cell1.col) != null
                || GetBorderByKeys(2 * cell2.row, 2 * cell1.col + dc) != null;
            return viaRow && viaCol;
        }
        return false;
    }

    /// <summary>
    /// Border on the side a cell's pieces leave by (exitSide) or come in from, following the
    /// cell's flow direction.
    /// </summary>
    public bool IsBorderBlock(CellModel cell, bool exitSide)
    {
        if (cell == null)
        {
            return false;
        }
        int dx = (int)cell.direction.x;
        int dy = (int)cell.direction.y;
        if (!exitSide)
        {
            dx = -dx;
            dy = -dy;
        }
        return GetBorderByKeys(2 * cell.row + dy, 2 * cell.col + dx) != null;
    }

    /// <summary>
    /// Borders inside the rectangle of cells; includeEdges adds the ones on its outline.
    /// </summary>
    public List<BorderModel> GetRectBorders(int minRow, int maxRow, int minCol, int maxCol, bool includeEdges)
    {
        int edge = includeEdges ? 1 : 0;
        int minKey1 = 2 * minRow - edge;
        int maxKey1 = 2 * maxRow + edge;
        int minKey2 = 2 * minCol - edge;
        int maxKey2 = 2 * maxCol + edge;
        List<BorderModel> result = new List<BorderModel>();
        foreach (var line in borders)
        {
            if (line.Key < minKey1 || line.Key > maxKey1)
            {
                continue;
            }
            foreach (var item in line.Value)
            {
                if (item.Key >= minKey2 && item.Key <= maxKey2)
                {
                    result.Add(item.Value);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Borders between cells of the list; includeEdges adds those on their other sides.
    /// </summary>
    public List<BorderModel> GetRectBorders(List<CellModel> cellList, bool includeEdges)
    {
        List<BorderModel> result = new List<BorderModel>();
        HashSet<CellModel> set = new HashSet<CellModel>(cellList);
        int[,] sides = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };
        foreach (CellModel cell in cellList)
        {
            for (int i = 0; i < 4; i++)
            {
                int row = cell.row + sides[i, 0];
                int col = cell.col + sides[i, 1];
                BorderModel border = GetBorderByKeys(cell.row + row, cell.col + col);
                if (border == null || result.Contains(border))
                {
                    continue;
                }
                CellModel other = GetCellAt(row, col);
                if (includeEdges || (other != null && set.Contains(other)))
                {
                    result.Add(border);
                }
            }
        }
        return result;
    }
    #endregion

    #region pieces
    public List<ElementModel> GetAllLittleMushroomModels()
    {
        List<ElementModel> result = new List<ElementModel>();
        if (activeRange == null)
        {
            return result;
        }
        for (int row = activeRange.minRow; row <= activeRange.maxRow; row++)
        {
            for (int col = activeRange.minCol; col <= activeRange.maxCol; col++)
            {
                CellModel cell = GetCellAt(row, col);
                if (cell != null && cell.element != null && cell.element.type == ElementType.Mushroom
                    && !result.Contains(cell.element))
                {
                    result.Add(cell.element);
                }
            }
        }
        return result;
    }

    public ElementModel GetLawnmower(ElementColor color)
    {
        foreach (List<CellModel> cellRow in cells)
        {
            if (cellRow == null)
            {
                continue;
            }
            foreach (CellModel cell in cellRow)
            {
                if (cell != null && cell.element != null && cell.element.type == ElementType.Lawnmower
                    && cell.element.color == color)
                {
                    return cell.element;
                }
            }
        }
        return null;
    }

    public bool HasSpecifiedLawnmower(ElementColor color)
    {
        return GetLawnmower(color) != null;
    }

    public bool IsCurrentTelephone(ElementModel element)
    {
        return telephoneCurrent != null && telephoneCurrent.Value == element;
    }

    public void UseSpoonOnDoor(ElementModel door)
    {
        throw new NotImplementedException();
    }

    public void UseSpoonOnLawnmower(ElementModel lawnmower)
    {
        throw new NotImplementedException();
    }

    public void SetRandomCollection(CollectRandomConfig conf)
    {
        throw new NotImplementedException();
    }

    public void ResetCellCollections()
    {
        throw new NotImplementedException();
    }
    #endregion
}
