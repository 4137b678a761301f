using System.Text;

/// <summary>
/// Records the board states and shuffles of a level for analysis while active.
/// </summary>
public class GamePlayTracker
{
    private static GamePlayTracker _instance;
    public static GamePlayTracker Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GamePlayTracker();
            }
            return _instance;
        }
    }

    public bool active { get; set; }

    /// <summary>
    /// Sends the settled board: level, seed, moves left, then each row from the top, a cell as
    /// "type.color" ("-" for no element, "x" for no cell).
    /// </summary>
    public void TrackGridState(GridModel grid, LevelModel level)
    {
        if (!active)
            return;
        StringBuilder board = new StringBuilder();
        for (int row = grid.activeRange.maxRow; row >= grid.activeRange.minRow; row--)
        {
            for (int col = grid.activeRange.minCol; col <= grid.activeRange.maxCol; col++)
            {
                CellModel cell = grid.GetCellAt(row, col);
                if (col > grid.activeRange.minCol)
                    board.Append(',');
                if (cell == null)
                    board.Append('x');
                else if (cell.element == null)
                    board.Append('-');
                else
                    board.Append((int)cell.element.type).Append('.').Append((int)cell.element.color);
            }
            board.Append('/');
        }
        Tracker.Instance.Track("gameplay", "grid", level.id.ToString(), level.seedId.ToString(), level.moves.ToString(), board.ToString());
    }

    public void TrackShuffle()
    {
        if (!active)
            return;
        Tracker.Instance.Track("gameplay", "shuffle");
    }
}
