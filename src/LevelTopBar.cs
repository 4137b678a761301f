/*
 * Awake hooks two move events and three model properties, and OnDestroy removes the same five, so
 * both lists must stay in step. Init must run before target changes can show, because badges are
 * matched to the level's targets by index; badges are copies of a hidden template. AddScore
 * recomputes the stars from the configured thresholds, and coins add up only in CoinReward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

/// <summary>
/// The level's top bar: moves, targets, score and coins. It shows the level that LevelController
/// built and follows the level model's change messages.
/// </summary>
public class LevelTopBar : MonoBehaviour
{
    public const string LEVEL_MOVES_VIEW_UPDATE_INSTANT = "LevelTopBar_LEVEL_MOVES_VIEW_UPDATE_INSTANT";
    public const string MOVES_START_UPDATE = "LevelTopBar_MOVES_START_UPDATE";

    public static LevelTopBar Current { get; private set; }

    public GameObject CoinGraphic;
    public Text movesNum;
    public Text scoreNum;
    public Text coinNum;
    public Transform requireHolder;
    public Require requireTemplate;

    private LevelModel _level;
    private readonly List<Require> _requires = new List<Require>();

    public int CoinReward { get; private set; }

    void Awake()
    {
        Current = this;
        // The coin graphic stays hidden until ShowCashReward, and the template stays inactive so
        // only its copies are shown.
        CoinGraphic.SetActive(false);
        requireTemplate.gameObject.SetActive(false);
        // Both events carry a move count as an int and just show it, while LevelMoves arrives
        // boxed as an object.
        EventManager.RegisterEvent<int>(LEVEL_MOVES_VIEW_UPDATE_INSTANT, ShowMoves);
        EventManager.RegisterEvent<int>(MOVES_START_UPDATE, ShowMoves);
        ModelBinder.BindProp(ModelPropKey.LevelMoves.ToString(), OnMovesChanged);
        ModelBinder.BindProp(ModelPropKey.LevelScore.ToString(), OnScoreChanged);
        ModelBinder.BindProp(ModelPropKey.LevelTargets.ToString(), OnTargetsChanged);
    }

    void OnDestroy()
    {
        EventManager.UnregisterEvent<int>(LEVEL_MOVES_VIEW_UPDATE_INSTANT, ShowMoves);
        EventManager.UnregisterEvent<int>(MOVES_START_UPDATE, ShowMoves);
        ModelBinder.UnbindProp(ModelPropKey.LevelMoves.ToString(), OnMovesChanged);
        ModelBinder.UnbindProp(ModelPropKey.LevelScore.ToString(), OnScoreChanged);
        ModelBinder.UnbindProp(ModelPropKey.LevelTargets.ToString(), OnTargetsChanged);
        // The guard keeps a newer bar that set Current in its own Awake from being cleared.
        if (Current == this)
            Current = null;
    }

    /// <summary>
    /// Shows a new level: its moves, score and a badge for each target.
    /// </summary>
    public void Init(LevelModel level)
    {
        _level = level;
        ShowMoves(level.moves);
        scoreNum.text = level.score.ToString();
        // Badges from an earlier level are destroyed so that badge i always matches target i.
        foreach (Require old in _requires)
            Destroy(old.gameObject);
        _requires.Clear();
        for (int i = 0; i < level.targets.Count; i++)
        {
            Require require = Instantiate(requireTemplate.gameObject, requireHolder).GetComponent<Require>();
            require.name = "require" + i;
            require.gameObject.SetActive(true);
            require.InitView(RequireType.LevelTopBar, level.targets[i]);
            _requires.Add(require);
        }
    }

    public Require GetRequire(int targetIndex)
    {
        // Null for an index out of range, including -1 from IndexOf on an unknown target.
        return targetIndex >= 0 && targetIndex < _requires.Count ? _requires[targetIndex] : null;
    }

    private void ShowMoves(int moves)
    {
        movesNum.text = moves.ToString();
    }

    private void OnMovesChanged(object moves)
    {
        // The bound value is unboxed as an int; a value of another type throws an
        // InvalidCastException.
        ShowMoves((int)moves);
    }

    private void OnScoreChanged(object score)
    {
        scoreNum.text = score.ToString();
    }

    // A target's badge shows what remains, and the completed mark once nothing does.
    private void OnTargetsChanged(object change)
    {
        TargetModelChangeInfo info = change as TargetModelChangeInfo;
        if (info == null || _level == null)
            return;
        Require require = GetRequire(_level.targets.IndexOf(info.targetModel));
        // Badges already showing completion are left alone, so the complete animation plays only
        // once.
        if (require == null || require.Completed)
            return;
        // A complete target plays the completion animation; any other target shows its remaining
        // count.
        if (info.targetModel.isComplete)
            require.ShowCompleteAnim(info.targetModel);
        else
            require.num = info.targetModel.GetRemainNum();
    }

    public void AddCash(int value)
    {
        // CoinReward starts at 0 for each bar and only grows through this method.
        CoinReward += value;
        coinNum.text = CoinReward.ToString();
    }

    /// <summary>
    /// Adds to the level's score; the stars follow the level's star scores.
    /// </summary>
    public void AddScore(int score)
    {
        // Uses LevelController.Current's level and config, not the level given to Init.
        LevelModel level = LevelController.Current.level;
        level.score += score;
        List<int> starScores = LevelController.Current.conf.starScores;
        int stars = 0;
        // Stars count the thresholds reached in order and stop at the first one not reached.
        // Thresholds 100, 300 and 600 with a score of 350 give 2 stars; no thresholds give 0.
        while (starScores != null && stars < starScores.Count && level.score >= starScores[stars])
            stars++;
        level.stars = stars;
    }

    /// <summary>
    /// Shows the coin counter of the end-of-level bonus, starting with the pass reward.
    /// </summary>
    public void ShowCashReward(int value)
    {
        CoinGraphic.SetActive(true);
        AddCash(value);
    }

    public Vector2 GetMovesPanelPos()
    {
        // World position of the moves text, with z dropped by the Vector2 conversion.
        return movesNum.transform.position;
    }

    public Vector3 GetRequireTargetPos(int targetIndex)
    {
        Require require = GetRequire(targetIndex);
        // Falls back to the holder's position when there is no badge for that index.
        if (require == null)
            return requireHolder.position;
        // Adds the badge's own offset for the point collected items fly to.
        return require.transform.position + require.GetCollectFlyTargetOffset();
    }
}
