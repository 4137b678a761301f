/*
 * Finds matches through BuildMatch, which measures the row and column runs through a cell with
 * Line and Joins, moves to a crossing run when only one run is long enough, and falls back to
 * FindSquare. GetCollapseMatchInfos sweeps a whole range and uses each cell's matched flag as
 * scratch so no cell lands in two matches, while GetMatchAt asks about one cell and ignores that
 * flag. Shuffle redeals pieces with Place and keeps a deal only when GetCollapseMatchInfos finds
 * nothing and the engine still reports a swappable pair.
 */
using QuabeRex.Utils;
using System.Collections.Generic;

/// <summary>
/// Finds matches on a grid and shuffles it when no swap is left. A match is a line of three or
/// more matchable pieces of one colour (no border between them), the lines crossing it, or a 2x2
/// square (GameConfig.MATCH_FOURSQUARE). The piece it makes, at complexFixedCell: five in a line a
/// colour bomb, a line of four crossing a line of three a cross bomb, two crossing lines a square
/// bomb, four in a line a striped bomb along that line, a square a fish.
/// </summary>
public class Matcher
{
    /// <summary>
    /// Number of random deals Shuffle tries before putting every piece back where it was.
    /// </summary>
    private const int SHUFFLE_TRIES = 100;

    public Matcher()
    {
    }

    /// <summary>
    /// Every match in the range, or null when there is none.
    /// </summary>
    public List<MatchInfo> GetCollapseMatchInfos(GridModel grid, GridRange range)
    {
        List<MatchInfo> result = null;
        for (int row = range.minRow; row <= range.maxRow; row++)
        {
            for (int col = range.minCol; col <= range.maxCol; col++)
            {
                CellModel cell = grid.GetCellAt(row, col);
                // A cell claimed by an earlier match in this sweep is skipped, and BuildMatch is
                // told to skip claimed neighbours too, so each cell joins at most one match.
                if (cell == null || cell.matched || !IsMatchable(cell))
                {
                    continue;
                }
                MatchInfo info = BuildMatch(grid, cell, range, true);
                if (info == null)
                {
                    continue;
                }
                // Claims the cells so later starting cells of this sweep cannot rebuild or overlap
                // this match.
                for (int i = 0; i < info.matchCells.Count; i++)
                {
                    info.matchCells[i].matched = true;
                }
                if (result == null)
                {
                    result = new List<MatchInfo>();
                }
                result.Add(info);
            }
        }
        // The flags are only scratch for this sweep, so they are cleared again and the next call
        // sees every cell unclaimed.
        if (result != null)
        {
            for (int i = 0; i < result.Count; i++)
            {
                for (int j = 0; j < result[i].matchCells.Count; j++)
                {
                    result[i].matchCells[j].matched = false;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The match through the cell, or null.
    /// </summary>
    public MatchInfo GetMatchAt(GridModel grid, CellModel cell, GridPosition pos)
    {
        if (cell == null || !IsMatchable(cell))
        {
            return null;
        }
        // No sweep is running here, so matched flags are ignored; the search stays inside the
        // active range when one is set.
        return BuildMatch(grid, cell, grid.activeRange ?? grid.range, false);
    }

    /// <summary>
    /// Deals the shufflable pieces of the active range out again until the board has no match and
    /// at least one swap. The pieces keep their models and move cells; false (board unchanged)
    /// when no deal works.
    /// </summary>
    public bool Shuffle(GridModel grid, out List<CellModel> shuffledCells)
    {
        shuffledCells = new List<CellModel>();
        GridRange range = grid.activeRange ?? grid.range;
        List<ElementModel> elements = new List<ElementModel>();
        for (int row = range.minRow; row <= range.maxRow; row++)
        {
            for (int col = range.minCol; col <= range.maxCol; col++)
            {
                CellModel cell = grid.GetCellAt(row, col);
                // Only available cells whose piece can be shuffled take part; all other cells keep
                // their pieces.
                if (cell != null && cell.available && cell.CanShuffle())
                {
                    shuffledCells.Add(cell);
                    elements.Add(cell.element);
                }
            }
        }
        // With fewer than two pieces no deal can change the board; the cells found are still
        // handed back.
        if (shuffledCells.Count < 2)
        {
            return false;
        }
        // The deal is a copy, so elements keeps the original order for the restore below.
        List<ElementModel> deal = new List<ElementModel>(elements);
        for (int attempt = 0; attempt < SHUFFLE_TRIES; attempt++)
        {
            deal.RandomShuffle();
            Place(shuffledCells, deal);
            if (GetCollapseMatchInfos(grid, range) == null
                && Engine.Instance.GetRandomSwapablePairs(grid, range) != null)
            {
                return true;
            }
        }
        // Every try failed, so each cell gets back the piece it had before.
        Place(shuffledCells, elements);
        return false;
    }

    /// <summary>
    /// Pairs cells and pieces by index, so both lists must be the same length; each piece is also
    /// given its new row and column.
    /// </summary>
    private static void Place(List<CellModel> cells, List<ElementModel> elements)
    {
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].ReplaceElement(elements[i]);
            elements[i].SetPosition(cells[i].row, cells[i].col);
        }
    }

    private static bool IsMatchable(CellModel cell)
    {
        return cell.matchable && cell.element.isMatchElement && cell.element.color != ElementColor.None;
    }

    /// <summary>
    /// A neighbour continues a run when it lies in the range, holds a matchable piece of that
    /// colour, is unclaimed (when claims count) and no border separates it from the cell it is
    /// reached from.
    /// </summary>
    private static bool Joins(GridModel grid, CellModel from, CellModel to, ElementColor color, GridRange range, bool skipMatched)
    {
        return to != null && range.Contains(to.row, to.col) && IsMatchable(to) && to.element.color == color
            && !(skipMatched && to.matched) && !grid.IsBorderBlock(from, to);
    }

    /// <summary>
    /// The line through the cell along (dRow, dCol), ordered from low to high.
    /// </summary>
    private static List<CellModel> Line(GridModel grid, CellModel cell, int dRow, int dCol, GridRange range, bool skipMatched)
    {
        ElementColor color = cell.element.color;
        List<CellModel> line = new List<CellModel>();
        CellModel cur = cell;
        // First walks against the direction to the run's far end, then forward from there
        // collecting cells, so the list always holds the starting cell and is at least one long.
        while (true)
        {
            CellModel other = grid.GetCellAt(cur.row - dRow, cur.col - dCol);
            if (!Joins(grid, cur, other, color, range, skipMatched))
            {
                break;
            }
            cur = other;
        }
        line.Add(cur);
        while (true)
        {
            CellModel other = grid.GetCellAt(cur.row + dRow, cur.col + dCol);
            if (!Joins(grid, cur, other, color, range, skipMatched))
            {
                break;
            }
            cur = other;
            line.Add(cur);
        }
        return line;
    }

    private static MatchInfo BuildMatch(GridModel grid, CellModel cell, GridRange range, bool skipMatched)
    {
        CellModel pivot = cell;
        List<CellModel> rowLine = Line(grid, cell, 0, 1, range, skipMatched);
        List<CellModel> colLine = Line(grid, cell, 1, 0, range, skipMatched);

        // A line through the cell may cross a line elsewhere: the crossing becomes the pivot.
        if (rowLine.Count >= 3 && colLine.Count < 3)
        {
            // A crossing must be three or more and strictly longer than the best so far, so among
            // equal crossings the one nearest the run's low end wins. Example: a row of three
            // whose right end heads a column of three moves the pivot to that right end.
            foreach (CellModel c in rowLine)
            {
                List<CellModel> cross = Line(grid, c, 1, 0, range, skipMatched);
                if (cross.Count >= 3 && cross.Count > colLine.Count)
                {
                    colLine = cross;
                    pivot = c;
                }
            }
        }
        else if (colLine.Count >= 3 && rowLine.Count < 3)
        {
            foreach (CellModel c in colLine)
            {
                List<CellModel> cross = Line(grid, c, 0, 1, range, skipMatched);
                if (cross.Count >= 3 && cross.Count > rowLine.Count)
                {
                    rowLine = cross;
                    pivot = c;
                }
            }
        }

        MatchInfo info = new MatchInfo();
        info.color = cell.element.color;
        // Traced: that L gives five cells, both flags set and longest 3, so a square bomb; a row
        // of four crossed by a column of three gives a cross bomb; a lone run of three gives no
        // bomb.
        bool hasRow = rowLine.Count >= 3;
        bool hasCol = colLine.Count >= 3;
        if (hasRow)
        {
            info.matchCells.AddRange(rowLine);
        }
        // The crossing cell is in both runs; the Contains check keeps it from being counted twice.
        if (hasCol)
        {
            foreach (CellModel c in colLine)
            {
                if (!info.matchCells.Contains(c))
                {
                    info.matchCells.Add(c);
                }
            }
        }

        if (hasRow || hasCol)
        {
            int longest = System.Math.Max(hasRow ? rowLine.Count : 0, hasCol ? colLine.Count : 0);
            // Five or more in one run outranks every other shape, even when a crossing run exists.
            if (longest >= 5)
            {
                info.complex = ElementModel.CreateBomb(BombType.Color, info.color);
            }
            else if (hasRow && hasCol)
            {
                info.complex = ElementModel.CreateBomb(longest >= 4 ? BombType.Cross : BombType.Square, info.color);
            }
            else if (longest == 4)
            {
                info.complex = ElementModel.CreateBomb(hasRow ? BombType.Horizontal : BombType.Vertical, info.color);
            }
        }
        else if (GameConfig.MATCH_FOURSQUARE)
        {
            // Reached only when neither run reaches three; pivot never moved, so the fish goes at
            // the cell that was asked about.
            List<CellModel> square = FindSquare(grid, cell, range, skipMatched);
            if (square == null)
            {
                return null;
            }
            info.matchCells.AddRange(square);
            info.complex = ElementModel.CreateFish(info.color, BombType.None);
        }
        else
        {
            return null;
        }

        // A plain run of three makes no bomb, so it gets no fixed cell either.
        info.complexFixedCell = info.complex != null ? pivot : null;
        for (int i = 0; i < info.matchCells.Count; i++)
        {
            if (info.matchCells[i].element.type == ElementType.Clock)
            {
                info.containClock = true;
            }
        }
        return info;
    }

    private static List<CellModel> FindSquare(GridModel grid, CellModel cell, GridRange range, bool skipMatched)
    {
        ElementColor color = cell.element.color;
        // Each offset puts the cell at a different corner of the 2x2 square, starting with its
        // low-row, low-column corner; the first complete square in this order is returned.
        int[,] corners = { { 0, 0 }, { 0, -1 }, { -1, 0 }, { -1, -1 } };
        for (int i = 0; i < 4; i++)
        {
            int row = cell.row + corners[i, 0];
            int col = cell.col + corners[i, 1];
            CellModel a = grid.GetCellAt(row, col);
            CellModel b = grid.GetCellAt(row, col + 1);
            CellModel c = grid.GetCellAt(row + 1, col);
            CellModel d = grid.GetCellAt(row + 1, col + 1);
            if (a == null || b == null || c == null || d == null)
            {
                continue;
            }
            // All four edges and both diagonals are checked, so each of the four cells is tested
            // as matchable and of the colour, and a border between any pair checked, diagonals
            // included, breaks the square.
            if (Joins(grid, a, b, color, range, skipMatched) && Joins(grid, a, c, color, range, skipMatched)
                && Joins(grid, b, d, color, range, skipMatched) && Joins(grid, c, d, color, range, skipMatched)
                && Joins(grid, d, a, color, range, skipMatched) && Joins(grid, c, b, color, range, skipMatched))
            {
                return new List<CellModel> { a, b, c, d };
            }
        }
        return null;
    }
}
