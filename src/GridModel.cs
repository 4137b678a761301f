/*
 * Create builds the model in a fixed order. Cells come from the config, then borders, then
 * LinkChains, which needs every cell and its direction to link each cell to the one it flows into.
 * Collections, nozzles, SortPieces and InitCamera follow, then InitPosWeights, which starts from
 * the tails LinkChains found; the corner, train and water models are built last from the finished
 * grid. Afterwards the model is read and changed in place. CameraInfo.GetNextSegment moves
 * activeRange, which every active-cell query reads, borders are looked up by half-cell keys, and
 * MarkCollection links collections to the cells they cover for CleanAddition to follow back.
 */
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
        /// <summary>
        /// Id of the target currently shown. InitCamera sets it to the last entry of the
        /// level-begin sequence and GetNextSegment moves it forward.
        /// </summary>
        public int curCameraTarget;
        public bool IsScrollType;

        /// <summary>
        /// The next camera target once the current one's cells hold nothing a level target still
        /// asks for; null when the camera stays (one target, the last one, or work left here).
        /// The grid moves its active range and curCameraTarget on.
        /// </summary>
        public GridCameraPointConfig GetNextSegment(GridModel grid)
        {
            GridCameraPointConfig next = null;
            foreach (var pair in grid.cameraPoints)
            {
                // The next target is the smallest id above the current one, and ids need not be
                // consecutive: with targets 1, 3 and 7 and the camera on 3, it is 7.
                if (pair.Key > curCameraTarget && (next == null || pair.Key < next.id))
                {
                    next = pair.Value;
                }
            }
            if (next == null || LevelController.Current == null)
            {
                return null;
            }
            CameraPointInfo current;
            // A current id with no CameraPointInfo counts as finished, so the camera moves on.
            if (grid.cameraTargets.TryGetValue(curCameraTarget, out current)
                && grid.HoldsRemainingTargets(current.cellRangeBelongToThisPoint, LevelController.Current.level))
            {
                return null;
            }
            curCameraTarget = next.id;
            // Changing activeRange changes what IsActiveCell, GetActiveCellAt and
            // GetAllLittleMushroomModels see.
            grid.activeRange = next.cellRangeBelongToThisPoint;
            return next;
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
    /// <summary>
    /// The full rectangle of the grid, starting at the config's start row and column; activeRange
    /// is the part the current camera target owns.
    /// </summary>
    public GridRange range;
    public GridRange activeRange;
    /// <summary>
    /// Missing cells stay as null entries, so cells[row][col] keeps matching each cell's own row
    /// and col.
    /// </summary>
    public List<List<CellModel>> cells = new List<List<CellModel>>();
    /// <summary>
    /// Keyed by key1, then by key2, in half-cell units. A key1 line exists only while it holds a
    /// border.
    /// </summary>
    public Dictionary<int, Dictionary<int, BorderModel>> borders = new Dictionary<int, Dictionary<int, BorderModel>>();
    public List<CellModel> heads = new List<CellModel>();
    public List<CellModel> tails = new List<CellModel>();
    public List<CellModel> exits = new List<CellModel>();
    public List<CellModel> climbers = new List<CellModel>();
    public List<CollectionModel> collections = new List<CollectionModel>();
    public List<ConveyorBelt> conveyorBelts = new List<ConveyorBelt>();
    public List<OutBubbleNozzleModel> outBubbleNozzles = new List<OutBubbleNozzleModel>();
    /// <summary>
    /// Doors in ascending subType.
    /// </summary>
    public List<ElementModel> doorsSorted = new List<ElementModel>();
    public LinkedList<ElementModel> telephoneSorted = new LinkedList<ElementModel>();
    /// <summary>
    /// SortPieces points this at the lowest-subType telephone and clears that telephone's
    /// isInvincible.
    /// </summary>
    public LinkedListNode<ElementModel> telephoneCurrent;
    public int maxActiveFlyMobNum;
    public int maxHoneyNum;
    public CameraInfo cameraInfo = new CameraInfo();
    public int[] cameraSequenceLevelBegin = new int[0];
    public Dictionary<int, CameraPointInfo> cameraTargets = new Dictionary<int, CameraPointInfo>();
    public CornerItemGridModel cornerModel;
    public ToyTrainModel trainModel;
    public WaterModel water;

    /// <summary>
    /// Camera target configs by id, each given its cell range by InitCamera.
    /// </summary>
    private Dictionary<int, GridCameraPointConfig> cameraPoints = new Dictionary<int, GridCameraPointConfig>();

    /// <summary>
    /// Cells take their flow direction from the config (down when none); each cell's next is the
    /// cell it flows into and that cell's prev is the first cell flowing in (others are side
    /// prevs). Heads have no prev, tails no next. Each camera target owns the cells its view
    /// covers; the active range is the one of the first target in the level-begin sequence.
    /// </summary>
    public static GridModel Create(GridConfig conf)
    {
        GridModel grid = new GridModel();
        grid.id = conf.id;
        grid.rowSpan = conf.rowSpan;
        grid.colSpan = conf.colSpan;
        grid.range = new GridRange(conf.startRow, conf.startCol, conf.rowSpan, conf.colSpan);
        grid.maxActiveFlyMobNum = conf.maxActiveFlyMobNum;
        grid.maxHoneyNum = conf.maxHoneyNum;

        for (int r = 0; r < conf.rowSpan; r++)
        {
            List<CellModel> cellRow = new List<CellModel>(conf.colSpan);
            for (int c = 0; c < conf.colSpan; c++)
            {
                // A null cell config gives a null cell, keeping the row's indices aligned.
                CellConfig cellConf = conf.cells[r][c];
                CellModel cell = null;
                if (cellConf != null)
                {
                    cell = new CellModel(r, c, cellConf);
                    cell.enable = cellConf.enable;
                    // Shaft cells, and cells whose config direction is zero, keep CellModel's own
                    // direction.
                    if (!cell.isShaft && cellConf.direction != Vector2.zero)
                    {
                        cell.rawDirection = cell.direction = cellConf.direction;
                    }
                    cell.generatorEnable = cell.HasGenerator();
                    if (cell.isExit)
                    {
                        grid.exits.Add(cell);
                    }
                }
                cellRow.Add(cell);
            }
            grid.cells.Add(cellRow);
        }

        if (conf.borders != null)
        {
            foreach (var line in conf.borders)
            {
                foreach (var item in line.Value)
                {
                    // Null entries are skipped, so a line is only created for a real border.
                    if (item.Value == null)
                    {
                        continue;
                    }
                    Dictionary<int, BorderModel> borderLine;
                    if (!grid.borders.TryGetValue(line.Key, out borderLine))
                    {
                        borderLine = new Dictionary<int, BorderModel>();
                        grid.borders.Add(line.Key, borderLine);
                    }
                    borderLine[item.Key] = new BorderModel(line.Key, item.Key, item.Value);
                }
            }
        }

        grid.LinkChains();

        if (conf.collections != null)
        {
            for (int i = 0; i < conf.collections.Count; i++)
            {
                CollectionConfig cc = conf.collections[i];
                grid.collections.Add(new CollectionModel(cc.type, cc.row, cc.col, cc.rowSpan, cc.colSpan));
            }
        }
        if (conf.outBubbleNozzles != null)
        {
            for (int i = 0; i < conf.outBubbleNozzles.Count; i++)
            {
                grid.outBubbleNozzles.Add(new OutBubbleNozzleModel(conf.outBubbleNozzles[i]));
            }
        }
        grid.SortPieces();
        grid.InitCamera(conf);
        grid.InitPosWeights();

        grid.cornerModel = new CornerItemGridModel(grid);
        grid.trainModel = new ToyTrainModel(grid);
        grid.water = new WaterModel();
        return grid;
    }

    private void LinkChains()
    {
        foreach (List<CellModel> cellRow in cells)
        {
            foreach (CellModel cell in cellRow)
            {
                // Cells that are missing, unavailable or without a direction are not linked
                // onward; an unavailable next leaves the cell as a tail.
                if (cell == null || !cell.available || cell.direction == Vector2.zero)
                {
                    continue;
                }
                CellModel next = GetCellByDirection(cell.row, cell.col, cell.direction);
                if (next == null || !next.available)
                {
                    continue;
                }
                cell.next = next;
                // The first cell in row-major order that flows into next becomes its prev, and
                // later ones become side prevs. E.g. if (1, 2) and (2, 1) both flow into (2, 2),
                // then (1, 2) is scanned first and becomes prev.
                if (next.prev == null)
                {
                    next.prev = cell;
                }
                else
                {
                    if (next.sidePrevs == null)
                    {
                        next.sidePrevs = new List<CellModel>();
                    }
                    next.sidePrevs.Add(cell);
                }
            }
        }
        foreach (List<CellModel> cellRow in cells)
        {
            foreach (CellModel cell in cellRow)
            {
                if (cell == null || !cell.available)
                {
                    continue;
                }
                // A cell with neither prev nor next is both a head and a tail.
                if (cell.prev == null)
                {
                    heads.Add(cell);
                }
                if (cell.next == null)
                {
                    tails.Add(cell);
                }
                CellModel root = cell;
                int guard = rowSpan * colSpan;
                // root follows prev links only. The guard stops the walk after rowSpan × colSpan
                // steps, so on a chain that loops, root is wherever the walk stopped.
                while (root.prev != null && guard-- > 0)
                {
                    root = root.prev;
                }
                cell.root = root;
            }
        }
    }

    private void SortPieces()
    {
        List<ElementModel> telephones = new List<ElementModel>();
        foreach (List<CellModel> cellRow in cells)
        {
            foreach (CellModel cell in cellRow)
            {
                // Only the anchor cell of a multi-cell element is looked at, so such an element is
                // listed once.
                if (cell == null || cell.element == null || cell.HasBigElementCellAndNotAnchor())
                {
                    continue;
                }
                if (cell.element.type == ElementType.Door)
                {
                    doorsSorted.Add(cell.element);
                }
                else if (cell.element.type == ElementType.Telephone)
                {
                    telephones.Add(cell.element);
                }
            }
        }
        // List.Sort is not stable, so elements with equal subType have no guaranteed order.
        doorsSorted.Sort((a, b) => a.subType.CompareTo(b.subType));
        telephones.Sort((a, b) => a.subType.CompareTo(b.subType));
        for (int i = 0; i < telephones.Count; i++)
        {
            telephoneSorted.AddLast(telephones[i]);
        }
        telephoneCurrent = telephoneSorted.First;
        if (telephoneCurrent != null)
            telephoneCurrent.Value.isInvincible = false;
    }

    /// <summary>
    /// A target owns the cameraRowCount x cameraColCount cells centred on it, kept inside the grid.
    /// </summary>
    private void InitCamera(GridConfig conf)
    {
        // A camera size of zero or less means the whole grid; larger sizes are cut down to the
        // grid.
        int viewRows = conf.cameraRowCount > 0 ? Math.Min(conf.cameraRowCount, rowSpan) : rowSpan;
        int viewCols = conf.cameraColCount > 0 ? Math.Min(conf.cameraColCount, colSpan) : colSpan;
        List<int> ids = new List<int>(conf.gridTargets.Keys);
        ids.Sort();
        foreach (int targetId in ids)
        {
            GridCameraPointConfig point = conf.gridTargets[targetId];
            // The view is centred on the target and clamped to the grid. With rows 0 to 11, a
            // 9-row view and a target on row 1, 1 − 4 = −3 is raised to 0, so the range starts at
            // row 0.
            int minRow = Mathf.Clamp(point.row - (viewRows - 1) / 2, range.minRow, range.maxRow - viewRows + 1);
            int minCol = Mathf.Clamp(point.col - (viewCols - 1) / 2, range.minCol, range.maxCol - viewCols + 1);
            point.cellRangeBelongToThisPoint = new GridRange(minRow, minCol, viewRows, viewCols);
            cameraPoints[targetId] = point;
            cameraTargets[targetId] = new CameraPointInfo(point.cellRangeBelongToThisPoint);
        }

        List<int> sequence = new List<int>();
        // The sequence is a comma list of target ids; entries that are not numbers or name no
        // target are dropped, so "2, x, 5" with targets 2 and 5 gives [2, 5].
        if (!string.IsNullOrEmpty(conf.cameraMoveSequenceLevelBegin))
        {
            foreach (string part in conf.cameraMoveSequenceLevelBegin.Split(','))
            {
                int value;
                if (int.TryParse(part.Trim(), out value) && cameraTargets.ContainsKey(value))
                {
                    sequence.Add(value);
                }
            }
        }
        cameraInfo.IsScrollType = ids.Count > 1;
        // With no usable sequence, the lowest target id becomes the whole sequence.
        if (sequence.Count == 0 && ids.Count > 0)
        {
            sequence.Add(ids[0]);
        }
        cameraSequenceLevelBegin = sequence.ToArray();
        if (sequence.Count > 0)
        {
            // The last id in the sequence becomes the current target, and its range becomes the
            // active range.
            cameraInfo.curCameraTarget = sequence[sequence.Count - 1];
            activeRange = cameraTargets[cameraInfo.curCameraTarget].cellRangeBelongToThisPoint;
        }
        else
        {
            // A grid without camera targets keeps the whole grid active.
            activeRange = range;
        }
    }

    /// <summary>
    /// True when a cell of the range holds an element, obstacle or addition that an unfinished
    /// target of the level counts.
    /// </summary>
    private bool HoldsRemainingTargets(GridRange cellRange, LevelModel level)
    {
        if (level == null)
        {
            return false;
        }
        // The range bounds are inclusive.
        for (int row = cellRange.minRow; row <= cellRange.maxRow; row++)
        {
            for (int col = cellRange.minCol; col <= cellRange.maxCol; col++)
            {
                CellModel cell = GetCellAt(row, col);
                if (cell == null)
                {
                    continue;
                }
                foreach (TargetModel target in level.targets)
                {
                    if (target.isComplete)
                    {
                        continue;
                    }
                    // A target matches on type and subType; an element target with colour None
                    // matches any colour.
                    if ((target.type == ItemType.Element && cell.element != null && target.subType == (int)cell.element.type
                            && (target.color == ElementColor.None || target.color == cell.element.color))
                        || (target.type == ItemType.Obstacle && cell.obstacle != null && target.subType == (int)cell.obstacle.type)
                        || (target.type == ItemType.Addition && cell.addition != null && target.subType == (int)cell.addition.type))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    #region cells
    public CellModel GetCellAt(int row, int col)
    {
        // Negative or too large indices, and short rows, give null rather than throwing.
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
        // With no active range, no cell is active.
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
        // Direction components are cast to int: (0, −1) steps to row − 1.
        return GetCellAt(row + (int)direction.y, col + (int)direction.x);
    }

    public CellModel GetActiveCellByDirection(int row, int col, Vector2 direction)
    {
        return GetActiveCellAt(row + (int)direction.y, col + (int)direction.x);
    }

    /// <summary>
    /// A cell's weight is its number of steps upstream from the end of its chain: tails get 0,
    /// their prevs (straight or side) 1, and so on, so pieces only flow towards lower weights.
    /// </summary>
    public void InitPosWeights()
    {
        foreach (List<CellModel> cellRow in cells)
        {
            foreach (CellModel cell in cellRow)
            {
                if (cell != null)
                {
                    // −1 marks a cell not reached yet.
                    cell.posWeight = -1;
                }
            }
        }
        // A breadth-first walk upstream from all tails at once gives each cell its shortest step
        // count: a tail T gets 0, its prev A gets 1, and A's prev and side prevs get 2.
        Queue<CellModel> queue = new Queue<CellModel>();
        foreach (CellModel tail in tails)
        {
            tail.posWeight = 0;
            queue.Enqueue(tail);
        }
        while (queue.Count > 0)
        {
            CellModel cell = queue.Dequeue();
            List<CellModel> sources = new List<CellModel>();
            if (cell.prev != null)
            {
                sources.Add(cell.prev);
            }
            if (cell.sidePrevs != null)
            {
                sources.AddRange(cell.sidePrevs);
            }
            foreach (CellModel source in sources)
            {
                if (source.posWeight == -1)
                {
                    source.posWeight = cell.posWeight + 1;
                    queue.Enqueue(source);
                }
            }
        }
        foreach (List<CellModel> cellRow in cells)
        {
            foreach (CellModel cell in cellRow)
            {
                // Cells that reach no tail, such as unavailable cells or cells on a chain that
                // loops, end at 0.
                if (cell != null && cell.posWeight == -1)
                {
                    cell.posWeight = 0;
                }
            }
        }
    }

    /// <summary>
    /// Called when a cell loses its addition: a collection whose cells are all uncovered now is
    /// cleaned, leaves the grid and is handed to the engine.
    /// </summary>
    public void CleanAddition(CellModel cell)
    {
        CollectionModel collection = cell.collectionModel;
        if (collection == null || !collections.Contains(collection))
        {
            return;
        }
        GridRange collectionRange = collection.range;
        for (int row = collectionRange.minRow; row <= collectionRange.maxRow; row++)
        {
            for (int col = collectionRange.minCol; col <= collectionRange.maxCol; col++)
            {
                CellModel covered = GetCellAt(row, col);
                // A single remaining addition anywhere under the collection keeps it on the grid.
                if (covered != null && covered.HasAddition())
                {
                    return;
                }
            }
        }
        // The collection leaves the list before the engine is told.
        collections.Remove(collection);
        Engine.Instance.OnCleanCollectionModel(collection);
    }

    /// <summary>
    /// Cells under the water line (rows below the water level) are shut; the rest are open.
    /// </summary>
    public void UpdateWaterLevel()
    {
        if (water == null)
        {
            return;
        }
        int level = water.CurrentWaterLevel;
        foreach (List<CellModel> cellRow in cells)
        {
            foreach (CellModel cell in cellRow)
            {
                if (cell != null)
                {
                    // Every cell is set on each call, so cells open again when the level falls. At
                    // level 3, rows 0 to 2 are shut and rows 3 and up are open.
                    cell.isEnabled = cell.row >= level;
                }
            }
        }
    }
    #endregion

    #region borders
    public BorderModel GetBorderByKeys(int key1, int key2)
    {
        Dictionary<int, BorderModel> line;
        BorderModel border;
        // Null when either key is missing.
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
                // Example for cell (2, 3): Up is (5, 6), Down (3, 6), Right (4, 7) and Left (4,
                // 5).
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
            // Empty lines are dropped, so the key1 dictionary only holds lines that still have
            // borders.
            if (line.Count == 0)
            {
                borders.Remove(key1);
            }
        }
    }

    public bool IsBorderBlock(int row, int col, Direction direction)
    {
        // Any border model on that side counts, whatever its state.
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
            // A neighbour pair's keys are the sums of their rows and of their columns: (2, 3) and
            // (2, 4) give (4, 7).
            return GetBorderByKeys(cell1.row + cell2.row, cell1.col + cell2.col) != null;
        }
        if (Math.Abs(dr) == 1 && Math.Abs(dc) == 1)
        {
            // For (2, 3) to (3, 4), viaRow is the path through (2, 4), keys (4, 7) then (5, 8),
            // and viaCol the path through (3, 3), keys (5, 6) then (6, 7). A path is blocked when
            // either of its borders exists.
            bool viaRow = GetBorderByKeys(2 * cell1.row, 2 * cell1.col + dc) != null
                || GetBorderByKeys(cell1.row + cell2.row, 2 * cell2.col) != null;
            bool viaCol = GetBorderByKeys(cell1.row + cell2.row, 2 * cell1.col) != null
                || GetBorderByKeys(2 * cell2.row, 2 * cell1.col + dc) != null;
            return viaRow && viaCol;
        }
        // Cells further apart are never blocked.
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
        // E.g. a cell at (2, 3) flowing (0, −1) exits across key (3, 6) and enters across key (5,
        // 6).
        return GetBorderByKeys(2 * cell.row + dy, 2 * cell.col + dx) != null;
    }

    /// <summary>
    /// Borders inside the rectangle of cells; includeEdges adds the ones on its outline.
    /// </summary>
    public List<BorderModel> GetRectBorders(int minRow, int maxRow, int minCol, int maxCol, bool includeEdges)
    {
        int edge = includeEdges ? 1 : 0;
        // Keys 2r and 2c are cell centres, and inner borders fall between them; includeEdges
        // widens each bound by one to take in the outline. Rows 1–2 and columns 0–3 give key1 2–4
        // and key2 0–6, or 1–5 and −1–7 with edges.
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
                // The key is the sum of the two cells' coordinates. A border between two listed
                // cells is met from both sides, so duplicates are skipped.
                BorderModel border = GetBorderByKeys(cell.row + row, cell.col + col);
                if (border == null || result.Contains(border))
                {
                    continue;
                }
                CellModel other = GetCellAt(row, col);
                // Without includeEdges a border is kept only when the cell across it is in the
                // list, which an off-grid cell never is.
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
                // Only the active range is searched, and the Contains check keeps a model that
                // covers several cells to one entry.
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
        // Searches the whole grid, not just the active range, and returns the first match in row
        // order.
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

    /// <summary>
    /// The spoon opens the door without its key: it leaves the key order and falls to one hit.
    /// </summary>
    public void UseSpoonOnDoor(ElementModel door)
    {
        doorsSorted.Remove(door);
        door.hp = 1;
    }

    /// <summary>
    /// The spoon fills the lawnmower: a ready lawnmower is an invincible one.
    /// </summary>
    public void UseSpoonOnLawnmower(ElementModel lawnmower)
    {
        lawnmower.isInvincible = true;
    }

    /// <summary>
    /// Places the seed's random collections: for each kind, as many as the config asks beyond
    /// those the grid already has, at the preset positions first, then at random free places
    /// fully under additions.
    /// </summary>
    public void SetRandomCollection(CollectRandomConfig conf)
    {
        if (conf == null || conf.confList == null)
        {
            return;
        }
        for (int i = 0; i < conf.confList.Count; i++)
        {
            CollectRandomConfigUnit unit = conf.confList[i];
            string key = CollectionConfig.GetKeyByTypeAndSpan(unit.type, unit.rowSpan, unit.colSpan);
            // Collections of the same type and span that already exist count towards the number
            // asked for: with 3 asked and 1 already there, at most 2 are placed.
            int placed = 0;
            foreach (CollectionModel c in collections)
            {
                if (CollectionConfig.GetKeyByTypeAndSpan(c.type, c.rowSpan, c.colSpan) == key)
                {
                    placed++;
                }
            }
            int toPlace = unit.numInConf - placed;
            if (toPlace <= 0)
            {
                continue;
            }
            List<GridPosition> places = new List<GridPosition>();
            // Candidates are the top-left cells, across the full range rather than only the active
            // one, where the whole span fits.
            for (int row = range.minRow; row <= range.maxRow; row++)
            {
                for (int col = range.minCol; col <= range.maxCol; col++)
                {
                    if (CanPlaceCollection(row, col, unit.rowSpan, unit.colSpan))
                    {
                        places.Add(new GridPosition(row, col));
                    }
                }
            }
            places.RandomShuffle();
            if (conf.presetCollR != null)
            {
                // The comparer puts preset positions before the rest; List.Sort is not stable, so
                // the shuffled order is not guaranteed within each group.
                places.Sort((a, b) => (conf.presetCollR.Contains(b) ? 1 : 0) - (conf.presetCollR.Contains(a) ? 1 : 0));
            }
            for (int p = 0; p < places.Count && toPlace > 0; p++)
            {
                GridPosition pos = places[p];
                // Checked again because collections placed earlier in this loop may now cover
                // cells of this candidate.
                if (!CanPlaceCollection(pos.row, pos.col, unit.rowSpan, unit.colSpan))
                {
                    continue;
                }
                CollectionModel collection = new CollectionModel(unit.type, pos.row, pos.col, unit.rowSpan, unit.colSpan);
                collections.Add(collection);
                // Marking the cells at once is what makes that later check fail for overlapping
                // spots.
                MarkCollection(collection);
                toPlace--;
            }
        }
    }

    private bool CanPlaceCollection(int row, int col, int spanRows, int spanCols)
    {
        for (int r = row; r < row + spanRows; r++)
        {
            for (int c = col; c < col + spanCols; c++)
            {
                CellModel cell = GetCellAt(r, c);
                // A span that runs past the grid meets a null cell and fails.
                if (cell == null || !cell.available || !cell.HasAddition() || cell.HasCollection())
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void MarkCollection(CollectionModel collection)
    {
        GridRange collectionRange = collection.range;
        for (int row = collectionRange.minRow; row <= collectionRange.maxRow; row++)
        {
            for (int col = collectionRange.minCol; col <= collectionRange.maxCol; col++)
            {
                CellModel cell = GetCellAt(row, col);
                if (cell != null)
                {
                    // This link is what CleanAddition follows from a cell to its collection.
                    cell.collectionModel = collection;
                }
            }
        }
    }

    /// <summary>
    /// Every cell points at the collection lying on it, or at none.
    /// </summary>
    public void ResetCellCollections()
    {
        foreach (List<CellModel> cellRow in cells)
        {
            foreach (CellModel cell in cellRow)
            {
                if (cell != null)
                {
                    // Clearing first removes links to collections no longer in the list; where
                    // collections overlap, the later one in the list wins the cell.
                    cell.collectionModel = null;
                }
            }
        }
        foreach (CollectionModel collection in collections)
        {
            MarkCollection(collection);
        }
    }
    #endregion
}
