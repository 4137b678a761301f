using System;
using System.Collections.Generic;

/// <summary>
/// Finds matches on a grid and shuffles it when no swap is left.
/// </summary>
public class Matcher
{
    public Matcher()
    {
    }

    /// <summary>
    /// Every match in the range, or null when there is none.
    /// </summary>
    public List<MatchInfo> GetCollapseMatchInfos(GridModel grid, GridRange range)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The match through the cell, or null.
    /// </summary>
    public MatchInfo GetMatchAt(GridModel grid, CellModel cell, GridPosition pos)
    {
        throw new NotImplementedException();
    }

    public bool Shuffle(GridModel grid, out List<CellModel> shuffledCells)
    {
        throw new NotImplementedException();
    }
}
