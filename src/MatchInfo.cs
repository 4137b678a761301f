using System.Collections.Generic;

/// <summary>
/// One match found on the grid: its cells and colour, and the bomb (complex) it makes at
/// complexFixedCell, if any.
/// </summary>
public class MatchInfo
{
    public ElementColor color = ElementColor.None;
    public List<CellModel> matchCells = new List<CellModel>();
    public ElementModel complex;
    public CellModel complexFixedCell;
    public bool containClock;

    public MatchInfo()
    {
    }
}
