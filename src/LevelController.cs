using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the level scene: owns the level model, the board view and the level's tutorial state.
/// </summary>
public class LevelController : MonoBehaviour
{
    public static LevelController Current { get; private set; }

    public static int _inLvTutorIndex { get; set; }

    public static DiffController diffCtrler = new DiffController();

    public LevelModel level;
    public LevelConfig conf;
    public LevelModeInfo mode;
    public LevelLog levelLog;
    public Grid currGridView;
    public GridMask gridMask;
    public GridMask gridMaskForUseProp;
    public Transform board;
    public float boardScale = 1f;
    public AlternateFlyMobPlatform alternateFlyMobPlatform = new AlternateFlyMobPlatform();
    public RewardPanelController RewardPanelCtrl = new RewardPanelController();

    public LevelPlayStep PlayStep { get; set; }
    public float TimeCount { get; private set; }
    public bool IsPlayCountAdded { get; private set; }
    public bool IsShowTutor { get; set; }
    public bool CanUsePropWhenShowTutor { get; set; }
    public bool MustUsePropWhenShowTutor { get; set; }
    public int TutorReferenceCount { get; set; }

    public bool inTutor
    {
        get { return TutorReferenceCount > 0; }
    }

    void Awake()
    {
        Current = this;
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    void Update()
    {
        TimeCount += Time.deltaTime;
    }

    public static void StopHint()
    {
        throw new NotImplementedException();
    }

    public Element GetElementView(int row, int col)
    {
        CellModel cell = level.currentGrid.GetCellAt(row, col);
        if (cell == null || currGridView == null)
            return null;
        return currGridView.GetElement(cell.element);
    }

    public bool IsOperatable(bool checkTutor)
    {
        throw new NotImplementedException();
    }

    public void BlockBackBtn(float seconds)
    {
        throw new NotImplementedException();
    }

    public void OnTutorFinished(bool isMovesPlus)
    {
        throw new NotImplementedException();
    }

    public void OnHideCongratulationTip()
    {
        throw new NotImplementedException();
    }

    public float ShowCombAnim(string animName)
    {
        throw new NotImplementedException();
    }

    public void ShowSwapHintAnim(SwapablePair pair)
    {
        throw new NotImplementedException();
    }

    public void HideSelectAnim()
    {
        throw new NotImplementedException();
    }

    public void StopGuideActions()
    {
        throw new NotImplementedException();
    }

    public void DoShuffle()
    {
        throw new NotImplementedException();
    }

    public void CleanCollection()
    {
        throw new NotImplementedException();
    }

    public List<CellModel> GetAvailableJammingTimeCells()
    {
        throw new NotImplementedException();
    }

    public bool HasAnyCusotmerNotFinishSatisfiedAnim()
    {
        throw new NotImplementedException();
    }

    public void UpdateElementMoveSpeedInfo(int collapseTimes)
    {
        throw new NotImplementedException();
    }

    public void UpdateLevelLogInfo(LevelLogResult result)
    {
        throw new NotImplementedException();
    }

    public void CheatWin()
    {
        throw new NotImplementedException();
    }

    public void CheatRestart()
    {
        throw new NotImplementedException();
    }

    public void CheatShowDirection()
    {
        throw new NotImplementedException();
    }

    public void CheatShowJammingWin()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Holds the alternate fly mobs waiting to land on the board.
    /// </summary>
    public class AlternateFlyMobPlatform
    {
        public void AddMob(ElementModel mob)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Runs the end-of-level reward panels one after another.
    /// </summary>
    public class RewardPanelController
    {
        public void FinishOnePanel()
        {
            throw new NotImplementedException();
        }
    }
}
