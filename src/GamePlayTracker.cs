using System;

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

    public void TrackGridState(GridModel grid, LevelModel level)
    {
        if (!active)
            return;
        throw new NotImplementedException();
    }

    public void TrackShuffle()
    {
        if (!active)
            return;
        throw new NotImplementedException();
    }
}
