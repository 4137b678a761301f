using QuabeRex;
using UnityEngine;

/// <summary>
/// Cheat robot that plays levels by itself: off until the cheat panel switches it on, then it
/// makes a random valid swap whenever the board may be played.
/// </summary>
public class LevelRobot : MonoBehaviour
{
    public static LevelRobot Instance { get; private set; }

    public bool simNextLevel;

    void Awake()
    {
        Instance = this;
        enabled = false;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public static bool IsSimulating()
    {
        return Instance != null && Instance.isActiveAndEnabled;
    }

    void Update()
    {
        LevelController lc = LevelController.Current;
        if (lc == null || lc.level == null || !lc.IsOperatable(false))
            return;
        GridModel grid = lc.level.currentGrid;
        SwapablePair pair = Engine.Instance.GetRandomSwapablePairs(grid, grid.activeRange);
        if (pair != null)
            lc.TrySwap(pair.activeCell, pair.passiveCell);
    }

    /// <summary>
    /// Starts the robot on the level after the current one.
    /// </summary>
    public void PlayNextLevel()
    {
        simNextLevel = true;
        enabled = true;
        GameManager gm = Singleton<GameManager>.Instance;
        int level = LevelController.Current != null ? LevelController.Current.conf.id : gm.User.LevelStatus.Level - 1;
        gm.GotoLevelScene(level + 1);
    }

    public void SwitchVisibleState()
    {
        enabled = !enabled;
    }
}
