/*
 * Chooses where special pieces from one grid range should land inside another range.
 * GetReplaceableCells collects open jelly cells in the target range whose graph node isn't
 * colour-locked and shuffles them. GetSpecialPiecesToKeep takes complex elements from the source
 * range, sorted by GetCellPriority, and caps their number at the number of targets.
 * GetKeepDictionary then pairs each piece with a target, preferring one whose node in the
 * UnMatchHandler graph can take the piece's colour. It relies on that graph already being built,
 * since it reads _unmatcher.graph.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnMatch;

public class SpecialPieceKeeper
{
    GridModel _gridModel;
    UnMatchHandler _unmatcher;
    public SpecialPieceKeeper(GridModel grid, UnMatchHandler unmatcher)
    {
        _gridModel = grid;
        _unmatcher = unmatcher;
    }
    /// <summary>
    /// Returns a map from each kept piece's position to the position of its target cell. No two
    /// pieces share a target.
    /// </summary>
    public Dictionary<GridPosition, GridPosition> GetKeepDictionary(GridRange fromRange, GridRange toRange)
    {
        string debugLog = "Tarverse bomb! from" + fromRange + " to" + toRange;
        List<CellModel> replaceableCells = GetReplaceableCells(toRange);
        debugLog += "\nTargetCellsCount:" + replaceableCells.Count;
        // Capping at the target count guarantees that every piece can be given a distinct cell.
        List<CellModel> specialPiecesToKeep = GetSpecialPiecesToKeep(fromRange, replaceableCells.Count);
        debugLog += "\n";
        for (int index = 0; index < specialPiecesToKeep.Count; index++)
            debugLog += specialPiecesToKeep[index].element + "  ";
        Dictionary<GridPosition, GridPosition> keepMap = new Dictionary<GridPosition, GridPosition>();
        var graph = _unmatcher.graph;
        for (int cIndex = 0; cIndex < specialPiecesToKeep.Count; cIndex++)
        {
            var piece = specialPiecesToKeep[cIndex].element;
            CellModel toKeepCell = null;
            int cellIndex = 0;
            bool found = false;
            // Picks the first unused target whose node can form the piece's colour; a colour bomb
            // accepts any unused target.
            for (; cellIndex < replaceableCells.Count; cellIndex++)
            {
                if (replaceableCells[cellIndex] != null)
                {
                    toKeepCell = replaceableCells[cellIndex];
                    if(piece.isColorBomb || graph.nodes[toKeepCell.row, toKeepCell.col].CanFormColor(piece.color))
                    {
                        found = true;
                        break;
                    }
                }
            }
            // Fallback: toKeepCell then holds the last unused target scanned. Because pieces never
            // outnumber targets, at least one target is still unused on every pass, so toKeepCell
            // is never null here.
            if (!found)
                cellIndex = replaceableCells.IndexOf(toKeepCell);
            // The slot is set to null rather than removed, which keeps indexes stable and stops
            // the cell from being chosen again.
            replaceableCells[cellIndex] = null;
            keepMap.Add(piece.position, toKeepCell.pos);
            debugLog += "\nFrom:" + piece.position + "  To:" + toKeepCell.pos +" Found:"+ found;
        }
        return keepMap;
    }
    /// <summary>
    /// 找出目标区域内的特殊棋子，按照被换走的优先级，色弹>粉碎>直线弹>其他
    /// </summary>
    private List<CellModel> GetSpecialPiecesToKeep(GridRange range, int maxPiecesToMove)
    {
        List<KeyValuePair<CellModel, int>> piecesWithPriority = new List<KeyValuePair<CellModel, int>>();
        for (int row = range.minRow; row <= range.maxRow; row++)
        {
            for (int col = range.minCol; col <= range.maxCol; col++)
            {
                var cellModel = _gridModel.cells[row][col];
                if (cellModel == null)
                    continue;
                if (cellModel.HasObstacle())
                    continue;
                if (!cellModel.HasElement())
                    continue;
                // Only complex elements that sit in cells without obstacles are candidates.
                if (cellModel.element.isComplex)
                    piecesWithPriority.Add(new KeyValuePair<CellModel, int>(cellModel, GetCellPriority(cellModel.element)));
            }
        }
        // Sorts ascending so the lowest number is kept first; List.Sort is not stable, so the
        // order of equal priorities isn't fixed.
        piecesWithPriority.Sort((x, y) => x.Value.CompareTo(y.Value));
        List<CellModel> specialPiecesToKeep = new List<CellModel>();
        for (int index = 0, count = Mathf.Min(piecesWithPriority.Count, maxPiecesToMove); index < count; index++)
            specialPiecesToKeep.Add(piecesWithPriority[index].Key);
        return specialPiecesToKeep;
    }
    private int GetCellPriority(ElementModel element)
    {
        // Bombs start at 0 and other elements at 10, then the subtype adds to that. A Square bomb
        // scores 0 + 1 = 1, while a non-bomb with Horizontal subtype scores 10 + 2 = 12.
        int priority = element.isBomb ? 0 : 10;
        switch ((BombType)element.subType)
        {
            case BombType.Color://色弹
                priority += 0;
                break;
            case BombType.Square://粉碎
                priority += 1;
                break;
            case BombType.Horizontal:
            case BombType.Vertical://直线弹
                priority += 2;
                break;
            default://卷轴弹 魔龙
                priority += 3;
                break;
        }
        return priority;

    }
    /// <summary>
    /// 可以用来替换的格子
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    private List<CellModel> GetReplaceableCells(GridRange range)
    {
        List<CellModel> replaceableCells = new List<CellModel>();
        for (int row = range.minRow; row <= range.maxRow; row++)
        {
            for (int col = range.minCol; col <= range.maxCol; col++)
            {
                var node = _unmatcher.graph.nodes[row, col];
                // Nodes that are missing or colour-locked are skipped, since their colour can't be
                // changed to suit a piece.
                if (node == null || node.ColorLocked)
                    continue;
                var cell = _gridModel.cells[row][col];
                if (cell.HasObstacle())
                    continue;
                if (!cell.HasElement())
                    continue;
                // Only jelly elements are valid targets.
                if (cell.element.isJelly)
                    replaceableCells.Add(cell);
            }
        }
        // Shuffled so that among equally valid targets the choice is random.
        replaceableCells.Shuffle();
        return replaceableCells;
    }
}
