/*
 * Works on node colours of a SimpleGraph inside grid ranges. It tests whether some swap of two
 * neighbouring nodes would complete a run of three, a longer run or, if enabled, a 2x2 square.
 * When a range has no such swap, ForceIn picks a random shape and colour, dyes three nodes and
 * keeps the result only if the range then has no match yet but the planned swap makes one. Every
 * test is done by changing colours in place and undoing them: SwapMakesMatch swaps and swaps back,
 * and ForceIn restores the three old colours after a failed shape.
 */
using QuabeRex.Utils;
using System.Collections.Generic;

namespace UnMatch
{
    /// <summary>
    /// Makes sure the unmatched graph offers at least one swap that makes a three-match in each of
    /// its ranges. When a range has none, three free nodes around a swappable pair are dyed so
    /// that the swap lines them up, with a colour that makes no match on the spot.
    /// </summary>
    public class ForceSwapPair
    {
        /// <summary>
        /// Random attempts per range before giving up; each attempt picks an anchor cell and a
        /// shape.
        /// </summary>
        private const int TRIES = 200;

        // Shapes: two nodes in a line, and the third beside the cell that completes the line;
        // {row, col} offsets of the pair, the gap cell and the node that swaps into the gap.
        private static readonly int[][] SHAPES =
        {
            new[] { 0, 0, 0, 1, 0, 2, 1, 2 },
            new[] { 0, 0, 0, 1, 0, 2, -1, 2 },
            new[] { 0, 1, 0, 2, 0, 0, 1, 0 },
            new[] { 0, 1, 0, 2, 0, 0, -1, 0 },
            new[] { 0, 0, 1, 0, 2, 0, 2, 1 },
            new[] { 0, 0, 1, 0, 2, 0, 2, -1 },
            new[] { 1, 0, 2, 0, 0, 0, 0, 1 },
            new[] { 1, 0, 2, 0, 0, 0, 0, -1 },
            new[] { 0, 0, 0, 1, 0, 2, 0, 3 },
            new[] { 0, 0, 1, 0, 2, 0, 3, 0 },
        };

        private SimpleGraph _graph;

        public ForceSwapPair(SimpleGraph graph)
        {
            _graph = graph;
        }

        public void TryMakeThreeMatch()
        {
            // Without disjoint ranges, the whole graph is treated as one range built from 0, 0,
            // maxRow and maxCol.
            List<GridRange> ranges = _graph.disjointRanges;
            if (ranges == null || ranges.Count == 0)
            {
                ranges = new List<GridRange> { new GridRange(0, 0, _graph.maxRow, _graph.maxCol) };
            }
            for (int i = 0; i < ranges.Count; i++)
            {
                if (!HasSwapMatch(ranges[i]))
                {
                    ForceIn(ranges[i]);
                }
            }
        }

        private Node At(int row, int col)
        {
            // Cells outside the nodes array give null, so neighbour lookups may safely step past
            // the edge.
            if (row < 0 || col < 0 || row >= _graph.nodes.GetLength(0) || col >= _graph.nodes.GetLength(1))
            {
                return null;
            }
            return _graph.nodes[row, col];
        }

        private bool Same(int row, int col, ElementColor color, GridRange range)
        {
            Node node = At(row, col);
            // Cells outside the range never join a run, so a match must lie wholly inside one
            // range.
            return node != null && node.matchAble && node.color == color && color != ElementColor.None
                && range.Contains(row, col);
        }

        private bool MakesMatch(int row, int col, GridRange range)
        {
            Node node = At(row, col);
            if (node == null || !node.matchAble || node.color == ElementColor.None)
            {
                return false;
            }
            ElementColor color = node.color;
            // h and v count the cell plus its same-colour neighbours along its row and column. For
            // example, two to the left and one to the right give h = 4.
            int h = 1, v = 1;
            for (int c = col - 1; Same(row, c, color, range); c--) h++;
            for (int c = col + 1; Same(row, c, color, range); c++) h++;
            for (int r = row - 1; Same(r, col, color, range); r--) v++;
            for (int r = row + 1; Same(r, col, color, range); r++) v++;
            if (h >= 3 || v >= 3)
            {
                return true;
            }
            if (!GameConfig.MATCH_FOURSQUARE)
            {
                return false;
            }
            // With MATCH_FOURSQUARE on, each of the four 2x2 squares that contain the cell is
            // tested; dr and dc pick each square's lower corner in both row and column.
            for (int dr = -1; dr <= 0; dr++)
            {
                for (int dc = -1; dc <= 0; dc++)
                {
                    if (Same(row + dr, col + dc, color, range) && Same(row + dr + 1, col + dc, color, range)
                        && Same(row + dr, col + dc + 1, color, range) && Same(row + dr + 1, col + dc + 1, color, range))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool HasAnyMatch(GridRange range)
        {
            for (int row = range.minRow; row <= range.maxRow; row++)
            {
                for (int col = range.minCol; col <= range.maxCol; col++)
                {
                    if (MakesMatch(row, col, range))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool CanSwap(Node a, Node b, int direction)
        {
            // Only a's side in the given direction is checked for a border.
            return a != null && b != null && a.swapAble && b.swapAble && !a.hasBorder[direction];
        }

        private bool HasSwapMatch(GridRange range)
        {
            for (int row = range.minRow; row <= range.maxRow; row++)
            {
                for (int col = range.minCol; col <= range.maxCol; col++)
                {
                    // Looking only at the next row and the next column still visits every pair of
                    // neighbours once.
                    Node node = At(row, col);
                    // 0 is up (row + 1), 1 is right.
                    if (range.Contains(row + 1, col) && CanSwap(node, At(row + 1, col), 0) && SwapMakesMatch(node, At(row + 1, col), range))
                    {
                        return true;
                    }
                    if (range.Contains(row, col + 1) && CanSwap(node, At(row, col + 1), 1) && SwapMakesMatch(node, At(row, col + 1), range))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool SwapMakesMatch(Node a, Node b, GridRange range)
        {
            // Only colours are exchanged, and they are swapped back before returning, so the graph
            // ends as it began even when a match is found.
            Swap(a, b);
            bool result = MakesMatch(a.key.row, a.key.col, range) || MakesMatch(b.key.row, b.key.col, range);
            Swap(a, b);
            return result;
        }

        private static void Swap(Node a, Node b)
        {
            ElementColor tmp = a.color;
            a.color = b.color;
            b.color = tmp;
        }

        private static bool IsFree(Node node)
        {
            // A node can be dyed only if it is matchable, has colorGroupId below zero and has
            // DyeWeights to consult.
            return node != null && node.matchAble && node.colorGroupId < 0 && node.DyeWeights != null;
        }

        private void ForceIn(GridRange range)
        {
            List<int> colors = Engine.GetAllUsedColorTypes();
            for (int attempt = 0; attempt < TRIES; attempt++)
            {
                // Random.Range with ints excludes its upper bound, hence the + 1.
                int row = UnityEngine.Random.Range(range.minRow, range.maxRow + 1);
                int col = UnityEngine.Random.Range(range.minCol, range.maxCol + 1);
                int[] shape = SHAPES[UnityEngine.Random.Range(0, SHAPES.Length)];
                // Take the first shape at anchor (5, 3): the pair is (5, 3) and (5, 4), the gap
                // (5, 5) and the mover (6, 5). Swapping the mover into the gap completes a row of
                // three. In the last two shapes the mover sits in line, one step past the gap.
                int gapRow = row + shape[4], gapCol = col + shape[5];
                int inRow = row + shape[6], inCol = col + shape[7];
                if (!range.Contains(row + shape[0], col + shape[1]) || !range.Contains(row + shape[2], col + shape[3])
                    || !range.Contains(gapRow, gapCol) || !range.Contains(inRow, inCol))
                {
                    continue;
                }
                Node first = At(row + shape[0], col + shape[1]);
                Node second = At(row + shape[2], col + shape[3]);
                Node gap = At(gapRow, gapCol);
                Node mover = At(inRow, inCol);
                if (!IsFree(first) || !IsFree(second) || !IsFree(mover) || gap == null || !gap.swapAble || !mover.swapAble)
                {
                    continue;
                }
                // The side of the gap the mover is on, numbered as in HasSwapMatch (0 for row + 1,
                // 1 for col + 1) plus 2 for row - 1 and 3 for col - 1. A border on that side
                // blocks the swap.
                int direction = inRow > gapRow ? 0 : inRow < gapRow ? 2 : inCol > gapCol ? 1 : 3;
                if (gap.hasBorder[direction])
                {
                    continue;
                }
                ElementColor[] old = { first.color, second.color, mover.color };
                colors.RandomShuffle();
                foreach (int c in colors)
                {
                    ElementColor color = (ElementColor)c;
                    // A colour equal to the gap's would already complete the line with the pair,
                    // so it is skipped. Each of the three nodes must also allow the colour through
                    // a positive DyeWeights entry.
                    if (color == gap.color || first.DyeWeights[c] <= 0 || second.DyeWeights[c] <= 0 || mover.DyeWeights[c] <= 0)
                    {
                        continue;
                    }
                    first.color = second.color = mover.color = color;
                    // The first colour that leaves the range with no match yet, and lets the
                    // gap-mover swap make one, is kept and ends the search.
                    if (!HasAnyMatch(range) && SwapMakesMatch(gap, mover, range))
                    {
                        return;
                    }
                }
                first.color = old[0];
                second.color = old[1];
                mover.color = old[2];
            }
            // Reached only when all TRIES attempts fail, and the range keeps its original colours.
            MTDebug.LogError("ForceSwapPair: no three-match swap could be made in " + range);
        }
    }
}
