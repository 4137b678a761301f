/*
 * Describes where a cell sits inside a run of cells along its row and column, and turns that into
 * candidate match shapes. UpdateInfos reads the start, end and index fields, derives a length for
 * each of the four directions, and then rebuilds matchUnitFormInfos from those lengths. The
 * constructor sets both ends of each run to the cell itself, so every length is zero until the
 * caller fills in the fields. Each candidate is either a main/sub direction pair or a single
 * refuse direction, in the form MatchUnitFormInfo expects.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
public class MatchCellInfo
{
    public int row;
    public int col;
    public int cStart;
    public int cIndex;
    public int cEnd;
    public int rStart;
    public int rIndex;
    public int rEnd;

    public Dictionary<Direction, int> dirLength = new Dictionary<Direction, int>();
    public List<MatchUnitFormInfo> matchUnitFormInfos = new List<MatchUnitFormInfo>();
    public MatchCellInfo(int row , int col)
    {
        this.row = row;
        this.col = col;
        cStart = cEnd = col;
        rStart = rEnd = row;
    }
    public void UpdateInfos()
    {
        // Indexes count from the start end of each run. For example, rStart 2, rEnd 6 and rIndex 1
        // give Up = 6 - 2 - 1 = 3 and Down = 1.
        UpdateDirLength(Direction.Up, rEnd - rStart - rIndex);
        UpdateDirLength(Direction.Right, cEnd - cStart - cIndex);
        UpdateDirLength(Direction.Down, rIndex);
        UpdateDirLength(Direction.Left, cIndex);

        UpdateAvailablyMatchUnitFormInfos();
    }
    
    /// <summary>
    /// Inserts the key when it is absent and overwrites it when present, so repeated UpdateInfos
    /// calls reuse the same four keys.
    /// </summary>
    private void UpdateDirLength(Direction dir , int length)
    {
        if(!dirLength.ContainsKey(dir))
        {
            dirLength.Add(dir, length);
        }
        else
        {
            dirLength[dir] = length;
        }
    }
    private void UpdateAvailablyMatchUnitFormInfos()
    {
        // Cleared first so that calling UpdateInfos more than once doesn't pile up stale
        // candidates.
        matchUnitFormInfos.Clear();
        Dictionary<Direction, bool> enterDir = new Dictionary<Direction, bool>();
        foreach (var pair in dirLength)
        {
            // Any direction with at least 2 cells becomes a main direction, paired as sub
            // direction with every other direction that has at least 1 cell. For example, Up 3,
            // Left 1, Right 0 and Down 0 yield only (Up, Left).
            if(pair.Value >= 2)
            {
                foreach (var otherpair in dirLength)
                {
                    if(pair.Key == otherpair.Key)
                    {
                        continue;
                    }
                    if(otherpair.Value >= 1)
                    {
                        matchUnitFormInfos.Add(new MatchUnitFormInfo(row, col, pair.Key, otherpair.Key, Direction.None));
                    }
                }
            }
            if (!enterDir.ContainsKey(pair.Key))
            {
                // A refuse form is added for this direction only when all three other directions
                // have length 1 or more; the direction's own length is not checked.
                bool isGoodForSubSwap = true;
                foreach (var otherpair in dirLength)
                {
                    if (pair.Key == otherpair.Key)
                    {
                        continue;
                    }
                    if (otherpair.Value < 1)
                    {
                        isGoodForSubSwap = false;
                        break;
                    }
                }
                if(isGoodForSubSwap)
                {
                    enterDir.Add(pair.Key, true);
                    matchUnitFormInfos.Add(new MatchUnitFormInfo(row, col, Direction.None, Direction.None, pair.Key));
                }
            }
        }
    }
}
