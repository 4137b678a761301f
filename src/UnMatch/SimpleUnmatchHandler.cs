/*
 * Recolours the grid's colourless elements while steering away from colour runs that form matches.
 * UnmatchAll copies eligible cells into a SimpleGraph of Nodes offset by grid.range and gives each
 * colour group one random colour. BfsDyeNode then colours the remaining nodes, always taking the
 * one with the fewest allowed colours first. After each node is coloured, SimpleGraph bans colours
 * that would make three in a row or, with MATCH_FOURSQUARE, a 2×2 square. The graph then goes to
 * ForceSwapPair.TryMakeThreeMatch and its colours are written back to the elements. The graph
 * stays in the public field for SpecialPieceKeeper.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

namespace UnMatch
{
    public class UnMatchHandler
    {
        /// <summary>
        /// Replaced by every UnmatchAll call and null before the first one.
        /// </summary>
        public SimpleGraph graph;
        public UnMatchHandler()
        {
        }

        public void UnmatchAll(GridModel grid)
        {
            graph = CreateGraphFromGridModel(grid);

            // Groups are dyed and locked before BfsDyeNode runs, so it treats them as fixed
            // colours and bans those colours around them.
            SimpleDye_R_Element();
            BfsDyeNode dye = new BfsDyeNode();
            dye.DoBfsDye(graph);

            ForceSwapPair swaper = new ForceSwapPair(graph);
            swaper.TryMakeThreeMatch();

            ConvertGraphToGrid(grid, graph);
        }
        /// <summary>
        /// 同一颜色组的节点染成同一随机颜色，各组尽量取不同颜色
        /// </summary>
        private void SimpleDye_R_Element()
        {
            // Each group draws a colour without replacement so that groups differ. Once the pool
            // is empty it refills, so with 5 colours a sixth group repeats one.
            List<int> colors = Engine.GetAllUsedColorTypes();
            List<int> ids = new List<int>();
            for(int i=0;i<graph.nodes.GetLength(0);++i)
            {
                for(int j=0;j<graph.nodes.GetLength(1);++j)
                {
                    var node = graph.nodes[i, j];
                    if (node != null && node.colorGroupId >= 0 && !ids.Contains(node.colorGroupId))
                        ids.Add(node.colorGroupId);
                }
            }
            Dictionary<int, int> colorMap = new Dictionary<int, int>();
            for (int i = 0; i < ids.Count; i++)
            {
                int c = colors.Count;
                int pos = UnityEngine.Random.Range(0, c);
                colorMap[ids[i]] = colors[pos];
                colors.Remove(colors[pos]);
                if (colors.Count == 0 )
                    colors = Engine.GetAllUsedColorTypes();
            }
            for (int i = 0; i < graph.nodes.GetLength(0); ++i)
            {
                for (int j = 0; j < graph.nodes.GetLength(1); ++j)
                {
                    var node = graph.nodes[i, j];
                    if (node != null && node.colorGroupId >= 0)
                    {
                        node.color = (ElementColor)colorMap[node.colorGroupId];
                        // Priority -1 makes the node ColorLocked: later bans skip it, and
                        // BfsDyeNode handles it first as already coloured.
                        node.Priority = -1;
                    }
                }
            }
        }
        private List<GridRange> GetRangesThatNeedToMakeMatch(GridModel grid)
        {
            List<GridRange> ranges = new List<GridRange>();
            bool isScrollType = grid.cameraInfo.IsScrollType;
            // A scroll-type grid only needs the range of the last entry in
            // cameraSequenceLevelBegin; otherwise every camera target's range is included.
            if (isScrollType)
            {
                int levelBegin = grid.cameraSequenceLevelBegin[grid.cameraSequenceLevelBegin.Length - 1];
                ranges.Add(grid.cameraTargets[levelBegin].cellRangeBelongToThisPoint);
            }
            else
            {
                foreach (var camreaPointInfo in grid.cameraTargets)
                    ranges.Add(camreaPointInfo.Value.cellRangeBelongToThisPoint);
            }
            return ranges;
        }
        private SimpleGraph CreateGraphFromGridModel(GridModel grid)
        {
            GridRange r = grid.range;
            int minRow = r.minRow;
            int minCol = r.minCol;
            int maxRow = r.maxRow;
            int maxCol = r.maxCol;
            // Graph indices are grid coordinates minus the range's minimum row and column;
            // ConvertGraphToGrid adds those back.
            SimpleGraph graph = new SimpleGraph(maxRow - minRow + 1, maxCol - minCol + 1, GetRangesThatNeedToMakeMatch(grid));
            graph.nodes = new Node[maxRow - minRow + 1, maxCol - minCol + 1];
            int[] colorWeights = Engine.GetDefaultColorWeights();
            Direction[] directions = new Direction[] { Direction.Up, Direction.Right, Direction.Down, Direction.Left };

            for (int i = minRow; i <= maxRow; i++)
            {
                for (int j = minCol; j <= maxCol; j++)
                {
                    CellModel cell = grid.GetCellAt(i, j);

                    if (cell == null || !cell.available)
                        continue;

                    if (!cell.HasElement())
                        continue;

                    bool canSwap = cell.swapable;
                    bool canMatch = cell.element.isElimByMatch;

                    // A cell joins the graph only if it is available, holds an element, and can
                    // either be swapped or be eliminated by a match.
                    if (!canSwap && !canMatch)
                        continue;

                    int row = i - minRow;
                    int col = j - minCol;
                    int colorId = -1;
                    // Only jellies with subType 1 join a colour group; every other node gets -1.
                    if (cell.element.type == ElementType.Jelly && cell.element.subType == 1)
                        colorId = cell.element.colorGroupId;
                    // Every non-jelly node has MagicMirror banned from its dye colours.
                    graph.nodes[row, col] = new Node(row, col, colorWeights, cell.element.color, cell.element.type != ElementType.Jelly, canSwap, canMatch, colorId);
                    for (int index = 0; index < 4; ++index)
                    {
                        // hasBorder uses the same Up, Right, Down, Left order as Node.adj indexes
                        // 0 to 3.
                        graph.nodes[row, col].hasBorder[index] = grid.GetBorder(i, j, directions[index]) != null;
                    }
                    // Each node links only to neighbours already built at row-1 and col-1, so
                    // every adjacent pair gets exactly one edge. The higher row is passed as "up",
                    // so row indexes grow upward.
                    if (row > 0 && graph.nodes[row - 1, col] != null)
                        graph.AddVertiEdge(graph.nodes[row, col], graph.nodes[row - 1, col]);
                    if (col > 0 && graph.nodes[row, col - 1] != null)
                        graph.AddHoriEdge(graph.nodes[row, col - 1], graph.nodes[row, col]);
                }
            }
            return graph;
        }

        private void ConvertGraphToGrid(GridModel grid, SimpleGraph graph)
        {
            GridRange r = grid.range;
            int minRow = r.minRow;
            int minCol = r.minCol;
            for (int i = 0; i < graph.nodes.GetLength(0); i++)
            {
                for (int j = 0; j < graph.nodes.GetLength(1); j++)
                {
                    if (graph.nodes[i, j] == null)
                        continue;
                    int row = i + minRow;
                    int col = j + minCol;
                    var value = grid.cells[row][col].element;
                    // Bombs keep the colour already on the grid.
                    if (value.isBomb)
                        continue;
                    // A jelly becomes MarkedJelly only if it started colourless, belongs to no
                    // group, and was marked while being dyed.
                    if (value.isJelly && value.color == ElementColor.None && graph.nodes[i,j].colorGroupId == -1 && graph.nodes[i, j].isMarked)
                        value.type = ElementType.MarkedJelly;
                    value.color = graph.nodes[i, j].color;
                }
            }
        }
    }

    public class Node
    {
        public GridPosition key;
        /// <summary>
        /// Neighbours indexed 0 up, 1 right, 2 down, 3 left, with null where no node exists.
        /// </summary>
        public Node[] adj = new Node[4];
        public bool[] hasBorder = new bool[4];
        public ElementColor color;
        public int colorGroupId = -1;//相同groupid的必须同色
        public bool isMarked;//是否被黄粒子标记
        public bool swapAble;
        public bool matchAble;
        /// <summary>
        /// Weight for each colour, indexed by ElementColor value; a colour stays allowed while its
        /// weight is above zero. Set only for colourless, matchable nodes and null otherwise.
        /// </summary>
        private int[] dyeWeights;
        /// <summary>
        /// Count of colours still allowed, or -1 for a fixed colour; ColorLocked tests the sign.
        /// </summary>
        private int _priority;
        public Node(int row, int col, int[] weights, ElementColor eColor, bool banMagicColor, bool canSwap, bool canMatch , int colorId = -1)
        {
            key = new GridPosition(row, col);
            color = eColor;
            swapAble = canSwap;
            matchAble = canMatch;
            colorGroupId = colorId;
            // Nodes that already have a colour, or can't match, are locked at -1 and get no weight
            // array. BanColor and ReverseColor must never reach them, and CanFormColor avoids the
            // array by testing ColorLocked first.
            if (color == ElementColor.None && matchAble)
            {
                dyeWeights = (int[])weights.Clone();
                UpdatePriority();
                if (banMagicColor)
                    BanColor(ElementColor.MagicMirror);
            }
            else
            {
                _priority = -1;
            }
        }
        public int[] DyeWeights
        {
            get { return dyeWeights; }
            set { dyeWeights = value; }
        }
        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }
        /// <summary>
        /// Needs an unlocked node. Recounting afterwards keeps the priority equal to the number of
        /// colours still allowed.
        /// </summary>
        public void BanColor(ElementColor color)
        {
            DyeWeights[(int)color] = 0;
            UpdatePriority();
        }
        public bool ColorLocked
        {
            get { return _priority < 0; }
        }
        private void UpdatePriority()
        {
            // For example, weights {0, 5, 5, 0, 3} give priority 3.
            _priority = 0;
            for (int i = 0; i < DyeWeights.Length; i++)
            {
                _priority += DyeWeights[i] > 0 ? 1 : 0;
            }
        }
        public override string ToString()
        {
            return string.Format("({0:00},{1},{2})", key, color, _priority);
        }
        public string SimpleToString()
        {
            return "nnn";
        }
        public bool SameColor(Node node)
        {
            return node != null && node.color == color;
        }
        /// <summary>
        /// Allows the colour again with weight 1, not its original weight.
        /// </summary>
        public void ReverseColor(ElementColor color)
        {
            DyeWeights[(int)color] = 1;
            UpdatePriority();
        }
        public bool CanFormColor(ElementColor value)
        {
            return color == value || (!ColorLocked && DyeWeights[(int)value] > 0);
        }
    }
    public class SimpleGraph
    {
        public Node[,] nodes;
        public int[] colorPool;
        public int maxRow, maxCol;
        int edges;
        public List<GridRange> disjointRanges;
        public SimpleGraph(int mR, int mC, List<GridRange> ranges)
        {
            maxRow = mR;
            maxCol = mC;
            disjointRanges = ranges;
            string r = "SimpleGraph disjointRanges:";
            for (int i = 0; i < disjointRanges.Count; i++)
                r += disjointRanges[i];
        }
        public string PrintColorPool()
        {
            string s = string.Empty;
            for (int i = 0; i < colorPool.Length; i++)
            {
                s += (ElementColor)i + ":" + colorPool[i] + " ";
            }
            return s;
        }
        public void Print(string str, bool beSimple = false)
        {
            for (int i = this.maxRow - 1; i >= 0; i--)
            {
                str += "\n";
                for (int j = 0; j < maxCol; j++)
                {
                    if (nodes[i, j] == null)
                    {
                        str += "{  }";
                    }
                    else
                    {
                        if (beSimple)
                            str += nodes[i, j].SimpleToString();
                        else
                            str += nodes[i, j].ToString();
                        str += " ";
                    }
                }
            }
            str += "\nEdges:" + edges;
            str += "\n";
            if (beSimple)
                str += "\n" + PrintColorPool() + "\n";
        }
        public void AddHoriEdge(Node left, Node right)
        {
            left.adj[1] = right;//右
            right.adj[3] = left;//左
            edges++;
        }

        public void AddVertiEdge(Node up, Node down)
        {
            up.adj[2] = down;//下
            down.adj[0] = up;//上
            edges++;
        }

        public void MarkNodeColor(Node node)
        {
            for (int i = 0; i < 4; i++)
            {
                AffectColors(node, i, GameConfig.MATCH_FOURSQUARE);
            }
        }

        private void BanNodeColor(Node node, ElementColor color)
        {
            // Skips missing nodes and locked nodes, whose colour is already final.
            if (node != null && !node.ColorLocked)
                node.BanColor(color);
        }

        private void AffectColors(Node node, int direction, bool checkFour)
        {
            Node adjNode = node.adj[direction];
            if (adjNode == null)
                return;

            // Opposite direction: for odd (horizontal) directions 4 - d swaps 1 and 3, and for
            // even directions 2 - d swaps 0 and 2.
            int reverseDirection = (direction & 1) == 1 ? 4 - direction : 2 - direction;
            ElementColor curColor = node.color;
            // Two neighbours already share the colour, so it is banned at both ends of the pair. A
            // red node with red to its right bans red two cells right and one cell left, which
            // blocks a line of three.
            if (adjNode.color == curColor)
            {
                BanNodeColor(adjNode.adj[direction], curColor);
                BanNodeColor(node.adj[reverseDirection], curColor);
                if (checkFour)
                {
                    // direction1 and direction2 are the two perpendicular directions, with
                    // wraparound (0 - 1 becomes 3, 3 + 1 becomes 0). The checks ban the cell that
                    // would complete a 2×2 square of curColor.
                    int direction1 = direction - 1 > -1 ? direction - 1 : 3;
                    int direction2 = direction + 1 < 4 ? direction + 1 : 0;
                    if (node.SameColor(adjNode.adj[direction2]))
                    {
                        BanNodeColor(node.adj[direction2], curColor);
                    }
                    else if (node.SameColor(adjNode.adj[direction1]))
                        BanNodeColor(node.adj[direction1], curColor);

                    if (node.SameColor(node.adj[direction2]))
                        BanNodeColor(adjNode.adj[direction2], curColor);
                }
            }
            else
            {
                // Gap case: the same colour two cells away is banned in the cell between them, as
                // in red, gap, red.
                if (adjNode.adj[direction] != null && adjNode.adj[direction].color == curColor)
                    BanNodeColor(adjNode, curColor);
            }
        }
    }

    public class BfsDyeNode
    {
        /// <summary>
        /// Index i holds (ElementColor)i, so it lines up with the DyeWeights and _colorsCounter
        /// indexes.
        /// </summary>
        ElementColor[] _elementColorArray;
        /// <summary>
        /// How many processed nodes ended up with each colour, preset ones included.
        /// </summary>
        List<int> _colorsCounter;
        /// <summary>
        /// Number of matchable nodes not yet processed.
        /// </summary>
        int _noneColorCount;
        public BfsDyeNode()
        {
            int length = Enum.GetNames(typeof(ElementColor)).Length;
            _elementColorArray = new ElementColor[length];
            for (int i = 0; i < length; i++)
            {
                _elementColorArray[i] = (ElementColor)i;
            }
            _colorsCounter = new List<int>(length);
            for (int i = 0; i < length; i++)
            {
                _colorsCounter.Add(0);
            }
            _noneColorCount = 0;
        }
        public void DoBfsDye(SimpleGraph graph)
        {
            List<Node> nodes = new List<Node>();
            for (int i = 0; i < graph.nodes.GetLength(0); i++)
            {
                for (int j = 0; j < graph.nodes.GetLength(1); j++)
                {
                    var node = graph.nodes[i, j];
                    if (node == null || !node.matchAble)
                        continue;
                    nodes.Add(graph.nodes[i, j]);
                }
            }
            _noneColorCount = nodes.Count;
            while (nodes.Count > 0)
            {
                // Re-sorted every round, because each dye bans colours and lowers neighbours'
                // priority. Taking the last entry of a descending sort picks the lowest priority:
                // locked (-1) nodes first, then the nodes with the fewest allowed colours.
                nodes = nodes.OrderByDescending(n => n.Priority).ToList();
                Node nodeToDye = nodes[nodes.Count - 1];
                nodes.RemoveAt(nodes.Count - 1);
                DyeThenMark(nodeToDye, graph);
            }
        }
        private void DyeThenMark(Node node, SimpleGraph graph)
        {
            if (node.color == ElementColor.None)
            {
                // When at most 3 nodes remain and no colour has reached 3 uses, the most-used
                // allowed colour is picked instead of a random one.
                if (_noneColorCount <= 3 &&  3 > _colorsCounter.Max())
                {
                    node.color = GetSpecificColorForMinMatch(node);
                }
                else
                {
                    node.color = GetRandomColor(node);
                    // Marking is decided only when the level has no confUnmatchColors and has an
                    // ItemGeneratorManager.
                    if (LevelController.Current.level.confUnmatchColors == null && LevelController.Current.level.ItemGeneratorManager != null)
                    {
                        var dict = LevelController.Current.level.ItemGeneratorManager.GetAvailableElementColorsWithMarkedJelly();
                        node.isMarked = dict[node.color].RandomMarked();
                    }
                }
            }

            _noneColorCount--;
            // Preset colours are counted and marked too, so their neighbours still get the bans.
            _colorsCounter[(int)node.color]++;
            graph.MarkNodeColor(node);
        }
        private ElementColor GetSpecificColorForMinMatch(Node node)
        {
            int max = 0;
            ElementColor ret = ElementColor.None;
            // Priority 0 means every colour is banned; this is logged, and with no weight above
            // zero the method returns None.
            if (node.Priority == 0)
            {
                MTDebug.LogError("UnMatchHandler::GetSpecificColorForMinMatch: NoColorToDie:" + node.key);
            }
            for (int i = 0; i < _colorsCounter.Count; i++)
            {
                // Using >= sends ties to the higher colour index.
                if (node.DyeWeights[i] > 0 && _colorsCounter[i] >= max)
                {
                    max = _colorsCounter[i];
                    ret = (ElementColor)i;
                }
            }
            return ret;
        }
        public ElementColor GetRandomColor(Node node)
        {
            if (node.Priority == 0)
            {
                // If every weight is zero, RandomByWeight ends up returning the last colour in the
                // array.
                MTDebug.LogError("UnMatchHandler::GetRandomColor: NoColorToDie:" + node.key);
            }
            ElementColor e = BfsDyeNode.RandomByWeight(_elementColorArray, node.DyeWeights);
            return e;
        }
        /// <summary>
        /// Single-pass weighted pick where each item replaces the current choice with probability
        /// weight / (sum + weight). For weights [2, 0, 1]: item 0 is always taken first, item 1
        /// never wins, and item 2 wins when r is 2 out of 0 to 2. The result is item 0 two-thirds
        /// of the time and item 2 one-third.
        /// </summary>
        public static T RandomByWeight<T>(T[] enumerable, int[] weights)
        {
            int sum = 0;
            T target = default(T);
            for (int i = 0; i < enumerable.Length; i++)
            {
                int weight = weights[i];
                // The integer Random.Range excludes its upper bound; when the bound equals the
                // lower value it returns that value, so a zero weight while sum is 0 still
                // replaces the current choice.
                int r = UnityEngine.Random.Range(0, sum + weight);
                if (r >= sum)
                {
                    target = enumerable[i];
                }
                sum += weight;
            }
            return target;
        }
    }
    public static class IListExtensions
    {
        /// <summary>
        /// Fisher–Yates shuffle: Random.Range(i, count) picks from i to count-1 inclusive. Empty
        /// and single-item lists are left unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> ts)
        {
            var count = ts.Count;
            var last = count - 1;
            for (var i = 0; i < last; ++i)
            {
                var r = UnityEngine.Random.Range(i, count);
                var tmp = ts[i];
                ts[i] = ts[r];
                ts[r] = tmp;
            }
        }
    }
}
