using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

/// <summary>
/// Root of the level scene: owns the level model, the board view and the level's tutorial state.
/// Start builds the level the loading scene chose (a level editor test config first), the engine
/// and the board; each settled round then checks for a win or for moves running out (the +5
/// moves offer, then the level lost).
/// </summary>
public class LevelController : MonoBehaviour
{
    // TutorManager's scene kind for level steps.
    private const int TUTOR_LEVEL_SCENE = 1;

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

    private Engine _engine;
    private int _movesMade;
    private float _backBtnBlockedUntil;
    private GameObject _selectAnim;
    private readonly List<Element> _hintViews = new List<Element>();

    public bool inTutor
    {
        get { return TutorReferenceCount > 0; }
    }

    void Awake()
    {
        Current = this;
    }

    void Start()
    {
        BuildLevel();
        PlaceStartProps();
        StartTutor();
        Tracker.Instance.TrackLevelStart(mode, level.seedId);
    }

    void OnDestroy()
    {
        // A step left unfinished (the level quit) no longer covers the next scene or holds cells.
        if (inTutor)
        {
            Singleton<TutorManager>.Instance.CtrlList.Clear();
            GameObject tutoCanvas = Singleton<TutorManager>.Instance.GetTutoCanvas();
            if (tutoCanvas != null)
                tutoCanvas.SetActive(false);
        }
        if (_engine != null)
            _engine.StateChangeEvent -= OnEngineStateChanged;
        if (level != null)
            level.OnDestroy();
        if (Current == this)
            Current = null;
    }

    void Update()
    {
        TimeCount += Time.deltaTime;
    }

    private void BuildLevel()
    {
        int seed = 0;
        conf = LevelEditor.LevelEditorController.testLevelConf;
        if (conf != null)
            seed = LevelEditor.LevelEditorController.testLevelSeed;
        else
            conf = Singleton<GameConfig>.Instance.GetLevel(Singleton<GameManager>.Instance.currLevel);

        level = new LevelModel(conf, seed);
        level.SetCurrentGrid(0);
        mode = CreateMode(level.targets);

        levelLog = new LevelLog();
        levelLog.level = conf.id;
        levelLog.seedId = level.seedId;
        levelLog.initMoves = level.moves;

        // The scene's board, masks and grid view, or new ones.
        if (board == null)
            board = new GameObject("Board").transform;
        if (gridMask == null)
            gridMask = new GameObject("GridMask").AddComponent<GridMask>();
        gridMask.transform.SetParent(board, false);
        if (gridMaskForUseProp == null)
            gridMaskForUseProp = new GameObject("GridMaskForUseProp").AddComponent<GridMask>();
        gridMaskForUseProp.transform.SetParent(board, false);
        gridMaskForUseProp.Hide();
        if (currGridView == null)
            currGridView = new GameObject("Grid").AddComponent<Grid>();
        currGridView.transform.SetParent(board, false);
        // The effects shown on cells stand in the grid's cell space, as its own layers do.
        if (EffectController.Current != null)
            EffectController.Current.gridEffectsHolder.SetParent(currGridView.transform, false);

        _engine = Engine.Instance;
        _engine.Init(level);
        _engine.grid = level.currentGrid;
        _engine.InitAllTargetFinders();
        _engine.StateChangeEvent += OnEngineStateChanged;

        currGridView.Build(level.currentGrid);
        CenterBoard();

        LevelStatus status = Singleton<GameManager>.Instance.CurrLevelStatus;
        if (status != null)
        {
            status.PlayCount++;
            IsPlayCountAdded = true;
        }

        if (LevelTopBar.Current != null)
        {
            Canvas ui = LevelTopBar.Current.transform.root.GetComponent<Canvas>();
            if (ui != null)
                Singleton<UIManager>.Instance.SetCanvas(ui);
            LevelTopBar.Current.Init(level);
        }

        PlayStep = LevelPlayStep.Playing;
    }

    /// <summary>
    /// The level's tutorial: its objects that steps may lift above the mask are registered under
    /// "level" (GameManager.ExitScene unregisters them), then the step that opens this level is
    /// checked with no move made yet.
    /// </summary>
    private void StartTutor()
    {
        _inLvTutorIndex = 0;
        TutorObj tutorObj = new TutorObj("level");
        if (LevelTopBar.Current != null)
        {
            tutorObj.AddObject("moves", LevelTopBar.Current.movesNum.gameObject);
            tutorObj.AddObject("target", LevelTopBar.Current.requireHolder.gameObject);
        }
        Singleton<TutorManager>.Instance.Register("level", tutorObj);
        Singleton<TutorManager>.Instance.CheckActive(TUTOR_LEVEL_SCENE, 0f, conf.id, 0, true);
    }

    // Every level collects its targets; other modes follow from what the targets ask for.
    private static LevelModeInfo CreateMode(List<TargetModel> targets)
    {
        LevelModeInfo info = new LevelModeInfo();
        info.AddType(LevelModeType.CollectItems);
        foreach (TargetModel target in targets)
        {
            if (target.type == ItemType.Jam)
                info.AddType(LevelModeType.SprawlJam);
            else if (target.type == ItemType.Element && target.subType == (int)ElementType.MusicNote)
                info.AddType(LevelModeType.ExitMusicNote);
        }
        return info;
    }

    // Puts the active range in the middle of the grid camera's view, its cells made smaller where the range is
    // wider or taller than the view.
    private void CenterBoard()
    {
        GridRange range = level.currentGrid.activeRange;
        Camera cam = GridCamera.current != null ? GridCamera.current.GetComponent<Camera>() : null;
        if (cam != null)
            boardScale = Mathf.Min(boardScale, Mathf.Min(2f * cam.orthographicSize * cam.aspect / (range.maxCol - range.minCol + 1),
                2f * cam.orthographicSize / (range.maxRow - range.minRow + 1)));
        board.localScale = new Vector3(boardScale, boardScale, 1f);
        float x = (range.minCol + range.maxCol) * 0.5f * boardScale;
        float y = (range.minRow + range.maxRow) * 0.5f * boardScale;
        board.position = new Vector3(-x, -y, 0f);
        if (GridCamera.current != null)
        {
            GridCamera.current.viewport.start = new GridPosition(range.minRow, range.minCol);
            GridCamera.current.viewport.end = new GridPosition(range.maxRow, range.maxCol);
        }
    }

    /// <summary>
    /// A swap by the player between two neighbouring cells: a valid one costs a move and runs in
    /// the engine; an invalid one only plays the blocked animation.
    /// </summary>
    public bool TrySwap(CellModel from, CellModel to)
    {
        if (from == null || to == null || !IsOperatable(true))
            return false;
        // A swap step lets only its guided cells move.
        TutorManager tutor = Singleton<TutorManager>.Instance;
        if (!tutor.IsAllowMove(from) || !tutor.IsAllowMove(to))
            return false;
        Vector2 direction = new Vector2(to.col - from.col, to.row - from.row);
        SwapablePair pair = Engine.Instance.TrySwapping(from, to);
        if (pair == null)
        {
            Element view = currGridView.GetElement(from.element);
            if (view != null)
                view.ShowBorderBlockAnim(direction);
            return false;
        }
        StopGuideActions();
        HideSelectAnim();
        level.moves--;
        _movesMade++;
        levelLog.currMoves = level.moves;
        Element activeView = currGridView.GetElement(pair.activeCell.element);
        Element passiveView = currGridView.GetElement(pair.passiveCell.element);
        Engine.Instance.DoSwapping(pair);
        if (activeView != null)
            activeView.ResetPosition();
        if (passiveView != null)
            passiveView.ResetPosition();
        // The guided swap is made: the swap step is done.
        if (tutor.CtrlList.Count > 0)
            tutor.TutoDone();
        return true;
    }

    private void OnEngineStateChanged(EngineState state)
    {
        if (state != EngineState.RoundEnded)
            return;
        if (PlayStep == LevelPlayStep.Playing)
        {
            if (level.isComplete)
                OnWin();
            else if (level.moves <= 0)
                OnOutOfMoves();
            else
            {
                if (!Engine.Instance.CheckSwappable())
                    DoShuffle();
                // A step may open after this move.
                Singleton<TutorManager>.Instance.CheckActive(TUTOR_LEVEL_SCENE, 0f, conf.id, _movesMade);
            }
        }
        else if (PlayStep == LevelPlayStep.JammingTime && level.moves <= 0)
        {
            FinishWin();
        }
    }

    private void OnWin()
    {
        PlayStep = LevelPlayStep.JammingTime;
        HideSelectAnim();
        PopupPanelAnimInfo info = new PopupPanelAnimInfo();
        info.popupPanelType = typeof(CongratulationTip);
        info.url = "Popup/CongratulationTip";
        PopupPanelManager.Current.ShowBox(info);
    }

    public void OnHideCongratulationTip()
    {
        // The end-of-level bonus: remaining moves turn into bombs, then every bomb goes off.
        StartCoroutine(Engine.Instance.ShowGrandFinalBoom());
    }

    private void FinishWin()
    {
        PlayStep = LevelPlayStep.Ended;
        UpdateLevelLogInfo(LevelLogResult.Succ);
        GameManager gm = Singleton<GameManager>.Instance;
        UserModel user = gm.User;
        LevelStatus status = gm.CurrLevelStatus;
        // The level's analytics; the Adjust event goes only with a level's first pass.
        Tracker.Instance.TrackLevelEnd(levelLog);
        Tracker.Instance.TrackLevelDetail(levelLog);
        if (status != null && !status.IsPass && gm.AdjustHelper != null)
            gm.AdjustHelper.FirstPassLevel(conf.id);
        if (status != null)
            status.IsPass = true;

        int coins = LevelTopBar.Current != null ? LevelTopBar.Current.CoinReward : 0;
        bool isBonus = status != null && status == BonusDataManager.Instance.BonusLevelStatus;
        PropertyViewDelayInfo<int> starDelay = null;
        PropertyViewDelayInfo<int> goldDelay = null;
        // The counters hold the new star and coins back until the reward panel flies them in.
        if (!isBonus)
        {
            user.StarInfo.AddStar(1, TrackGotSource.PassLevel);
            if (UserInfo.Current != null)
                starDelay = UserInfo.Current.starPropertyView.AddDelayInfo(float.MaxValue, 1, true);
        }
        user.AddCash(coins, TrackGotSource.PassLevel);
        if (UserInfo.Current != null)
            goldDelay = UserInfo.Current.goldPropertyView.AddDelayInfo(float.MaxValue, coins, true);

        // The events take the win (an egg, a food, the balloons' bombs) and the coins (the piggy bank) before the
        // reward panel shows them; the event whose panel rides in it is told it is shown.
        ActivityManager activities = Singleton<ActivityManager>.Instance;
        activities.OnLevelWin();
        activities.OnLevelComplete();
        EventManager.ExecuteEvent<int>("LEVEL_WIN_GOT_COIN", coins);
        activities.ShowLevelRewawrd();

        RewardPanelCtrl.Add(() => UILevelReward.Show(starDelay, goldDelay));
        RewardPanelCtrl.Run(gm.GotoMapScene);
    }

    /// <summary>
    /// Moves ran out with targets left: play stops on the +5 moves offer, which either adds moves
    /// (AddMovesAndPlay) or gives the level up (OnLose).
    /// </summary>
    private void OnOutOfMoves()
    {
        PlayStep = LevelPlayStep.Ended;
        HideSelectAnim();
        StopGuideActions();
        PopupPanelAnimInfo info = new PopupPanelAnimInfo();
        info.popupPanelType = typeof(AddFiveStep);
        info.url = "Popup/AddFiveStep";
        PopupPanelManager.Current.ShowBox(info);
    }

    /// <summary>
    /// The +5 moves offer was taken: the moves are added and play goes on.
    /// </summary>
    public void AddMovesAndPlay(int moves)
    {
        levelLog.addFiveStep++;
        level.moves += moves;
        levelLog.currMoves = level.moves;
        PlayStep = LevelPlayStep.Playing;
        if (!Engine.Instance.CheckSwappable())
            DoShuffle();
    }

    public void OnLose()
    {
        PlayStep = LevelPlayStep.Ended;
        UpdateLevelLogInfo(LevelLogResult.Failed);
        Tracker.Instance.TrackLevelEnd(levelLog);
        Tracker.Instance.TrackLevelDetail(levelLog);
        Singleton<ActivityManager>.Instance.OnLevelComplete();
        // A lost level costs a life.
        Singleton<GameManager>.Instance.User.EnergyStatus.ReduceEnergy(1);
        Singleton<GameManager>.Instance.GotoMapScene();
    }

    public static void StopHint()
    {
        if (Current != null)
            Current.StopGuideActions();
    }

    public Element GetElementView(int row, int col)
    {
        CellModel cell = level.currentGrid.GetCellAt(row, col);
        if (cell == null || currGridView == null)
            return null;
        return currGridView.GetElement(cell.element);
    }

    /// <summary>
    /// The player may act only while playing on a settled board (and, with checkTutor, not
    /// while a tutorial step is shown; a swap step releases the board once its guide is up).
    /// </summary>
    public bool IsOperatable(bool checkTutor)
    {
        if (PlayStep != LevelPlayStep.Playing || level == null)
            return false;
        if (!Engine.Instance.isStable)
            return false;
        if (checkTutor && IsShowTutor)
            return false;
        return true;
    }

    /// <summary>
    /// The start props chosen in the start box go on the board as the level opens, each on a random
    /// plain element, and leave the player's stock.
    /// </summary>
    private void PlaceStartProps()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        Dictionary<StartPropType, int> selected = gm.SelectedStartPropDict;
        if (selected == null || selected.Count == 0)
            return;
        List<CellModel> cells = GetAvailableJammingTimeCells();
        int placed = 0;
        foreach (StartPropType type in new List<StartPropType>(selected.Keys))
        {
            int num = selected[type];
            for (int i = 0; i < num && placed < cells.Count; i++, placed++)
            {
                ElementModel element = CreateStartPropElement(type, cells[placed].element.color);
                _engine.ReplaceElement(cells[placed].element, element);
                Element view = currGridView.GetElement(element);
                if (view != null && element.isBomb)
                    view.ShowBombAnim();
            }
            if (num > 0)
                levelLog.AddStartPropUsed(type, num);
            gm.UseSelectedStartProp(type);
        }
        gm.ClearSelectedStartProp();
    }

    private static ElementModel CreateStartPropElement(StartPropType type, ElementColor color)
    {
        switch (type)
        {
            case StartPropType.ColorBomb:
                return ElementModel.CreateBomb(BombType.Color, color);
            case StartPropType.Stripe:
                return ElementModel.CreateBomb(UnityEngine.Random.Range(0, 2) == 0 ? BombType.Horizontal : BombType.Vertical, color);
            case StartPropType.Square:
                return ElementModel.CreateBomb(BombType.Square, color);
            default:
                return ElementModel.CreateFireWork(0);
        }
    }

    /// <summary>
    /// The in-level prop picked on the level's prop buttons, used on the next tapped cell.
    /// </summary>
    public PropsType SelectedProp { get; private set; }

    /// <summary>
    /// Props may be used on a settled board while playing, and during a tutorial step only when
    /// the step allows it.
    /// </summary>
    public bool CanUseProp()
    {
        return IsOperatable(false) && (!IsShowTutor || CanUsePropWhenShowTutor || MustUsePropWhenShowTutor);
    }

    /// <summary>
    /// How many of an in-level prop the player may use: a locked prop only what is held beyond its
    /// initial count (as the start box shows it).
    /// </summary>
    public static int GetUsablePropNum(PropsType type)
    {
        UserModel user = Singleton<GameManager>.Instance.User;
        int num = user.GetProp(type, true);
        if (!PropConfig.Current.IsPropUnlock(type, user.CurrMaxLevel))
            num -= PropConfig.Current.GetPropInitNum(type);
        return Mathf.Max(0, num);
    }

    /// <summary>
    /// A prop button's tap: picks the prop (a second tap puts it back) and opens its cells on the
    /// board's mask. +5 moves needs no cell and acts at once. With none usable, an unlocked prop is
    /// offered in the buy box; either way the picked prop and the board's mask stay as they were.
    /// </summary>
    public void SelectProp(PropsType type)
    {
        if (!CanUseProp())
            return;
        if (SelectedProp == type)
        {
            CancelProp();
            return;
        }
        UserModel user = Singleton<GameManager>.Instance.User;
        if (GetUsablePropNum(type) <= 0)
        {
            if (PropConfig.Current.IsPropUnlock(type, user.CurrMaxLevel))
                PopupPanelManager.Current.ShowPropBuyBox(new PropBuyInfo((int)type, 2, typeof(LevelController)), PopupPanelWayType.Normal);
            return;
        }
        CancelProp();
        if (type == PropsType.Add5Moves)
        {
            level.moves += AddFiveStep.ADD_MOVES;
            levelLog.AddPropUsed(type, 1);
            user.ReduceProp(type, 1, TrackGotSource.PassLevel);
            return;
        }
        SelectedProp = type;
        StopGuideActions();
        HideSelectAnim();
        List<GridPosition> cells = new List<GridPosition>();
        GridModel grid = level.currentGrid;
        GridRange range = grid.activeRange;
        for (int row = range.minRow; row <= range.maxRow; row++)
        {
            for (int col = range.minCol; col <= range.maxCol; col++)
            {
                CellModel cell = grid.GetActiveCellAt(row, col);
                if (cell != null && cell.CanUseProp(type))
                    cells.Add(new GridPosition(row, col));
            }
        }
        gridMaskForUseProp.Show(cells);
    }

    public void CancelProp()
    {
        SelectedProp = PropsType.None;
        gridMaskForUseProp.Hide();
    }

    /// <summary>
    /// A tapped cell while a prop is picked: the prop acts there if it can, and one leaves the
    /// player's stock. Returns whether a prop was picked (the tap is then the prop's, not a swap's).
    /// </summary>
    public bool TryUseSelectedProp(CellModel cell)
    {
        PropsType type = SelectedProp;
        if (type == PropsType.None)
            return false;
        if (cell == null || !CanUseProp() || !cell.CanUseProp(type))
            return true;
        CancelProp();
        Engine.Instance.UseProps(type, cell);
        Singleton<GameManager>.Instance.User.ReduceProp(type, 1, TrackGotSource.PassLevel);
        return true;
    }

    public bool IsBackBtnBlocked
    {
        get { return TimeCount < _backBtnBlockedUntil; }
    }

    public void BlockBackBtn(float seconds)
    {
        _backBtnBlockedUntil = TimeCount + seconds;
    }

    /// <summary>
    /// The level's last tutorial layer is done (the layer itself released its hold on the
    /// level): the board's mask holes close.
    /// </summary>
    public void OnTutorFinished(bool isMovesPlus)
    {
        IsShowTutor = false;
        CanUsePropWhenShowTutor = false;
        MustUsePropWhenShowTutor = false;
        gridMaskForUseProp.Hide();
        if (isMovesPlus)
            level.moves++;
    }

    /// <summary>
    /// Plays the combo banner and returns how long it holds the next wave back.
    /// </summary>
    public float ShowCombAnim(string animName)
    {
        ComboAnim combo = AssetUtility.CreateComboAnim();
        if (combo == null)
            return 0f;
        Singleton<UIManager>.Instance.AddToHolder(UIHolderType.Effect, combo.transform, false);
        return combo.ShowEffect(animName);
    }

    public void ShowSwapHintAnim(SwapablePair pair)
    {
        StopGuideActions();
        if (pair == null)
            return;
        Vector2 direction = new Vector2(pair.passiveCell.col - pair.activeCell.col, pair.passiveCell.row - pair.activeCell.row);
        Element active = currGridView.GetElement(pair.activeCell.element);
        Element passive = currGridView.GetElement(pair.passiveCell.element);
        if (active != null)
        {
            active.ShowHintAnim(direction);
            _hintViews.Add(active);
        }
        if (passive != null)
        {
            passive.ShowHintAnim(-direction);
            _hintViews.Add(passive);
        }
    }

    public void ShowSelectAnim(CellModel cell)
    {
        if (_selectAnim == null)
            _selectAnim = AssetUtility.CreateSelectAnim();
        if (_selectAnim == null)
            return;
        _selectAnim.transform.SetParent(currGridView.transform, false);
        _selectAnim.transform.localPosition = new Vector3(cell.col, cell.row, currGridView.GetZBetweenItemTopAndEffect());
        _selectAnim.SetActive(true);
    }

    public void HideSelectAnim()
    {
        if (_selectAnim != null)
            _selectAnim.SetActive(false);
    }

    public void StopGuideActions()
    {
        foreach (Element view in _hintViews)
        {
            if (view != null)
                view.ShowIdleAnim();
        }
        _hintViews.Clear();
    }

    /// <summary>
    /// Shuffles the board when no swap is left and moves the shuffled views to their cells.
    /// </summary>
    public void DoShuffle()
    {
        levelLog.shuffleCount++;
        foreach (CellModel cell in Engine.Instance.Shuffle())
        {
            Element view = currGridView.GetElement(cell.element);
            if (view != null)
                view.ResetPosition();
        }
    }

    /// <summary>
    /// Drops the views of collections that the grid model no longer holds.
    /// </summary>
    public void CleanCollection()
    {
        currGridView.RemoveCleanedCollections(level.currentGrid.collections);
    }

    /// <summary>
    /// Cells whose plain element the end-of-level bonus may turn into a bomb, in random order.
    /// </summary>
    public List<CellModel> GetAvailableJammingTimeCells()
    {
        List<CellModel> result = new List<CellModel>();
        GridModel grid = level.currentGrid;
        GridRange range = grid.activeRange;
        for (int row = range.minRow; row <= range.maxRow; row++)
        {
            for (int col = range.minCol; col <= range.maxCol; col++)
            {
                CellModel cell = grid.GetActiveCellAt(row, col);
                if (cell != null && cell.HasElement() && cell.element.isMatchElement && !cell.element.isBomb && cell.element.color != ElementColor.None)
                    result.Add(cell);
            }
        }
        result.RandomShuffle();
        return result;
    }

    // The board shows no customers, so none has an animation to finish.
    public bool HasAnyCusotmerNotFinishSatisfiedAnim()
    {
        return false;
    }

    /// <summary>
    /// The cascade count of the running round, which falling speed follows.
    /// </summary>
    public int CollapseTimes { get; private set; }

    public void UpdateElementMoveSpeedInfo(int collapseTimes)
    {
        CollapseTimes = collapseTimes;
    }

    public void UpdateLevelLogInfo(LevelLogResult result)
    {
        levelLog.result = result;
        levelLog.currMoves = level.moves;
        levelLog.moveStepLeft = level.moves;
        levelLog.timePassed = (long)TimeCount;
        levelLog.targetInfo = level.GetRemainTargetStr();
    }

    public void CheatWin()
    {
        level.CheatWin();
        if (Engine.Instance.isStable)
            OnEngineStateChanged(EngineState.RoundEnded);
    }

    public void CheatRestart()
    {
        Singleton<GameManager>.Instance.GotoLevelScene(conf.id);
    }

    public void CheatShowDirection()
    {
        level.isShowDirection = !level.isShowDirection;
        currGridView.RereshAllCells();
    }

    public void CheatShowJammingWin()
    {
        level.CheatWin();
        OnWin();
    }

    /// <summary>
    /// Holds the alternate fly mobs waiting to land on the board.
    /// </summary>
    public class AlternateFlyMobPlatform
    {
        private readonly List<ElementModel> _mobs = new List<ElementModel>();

        public void AddMob(ElementModel mob)
        {
            _mobs.Add(mob);
        }
    }

    /// <summary>
    /// Runs the end-of-level reward panels one after another.
    /// </summary>
    public class RewardPanelController
    {
        private readonly Queue<Action> _panels = new Queue<Action>();
        private Action _onAllFinished;

        public void Add(Action showPanel)
        {
            _panels.Enqueue(showPanel);
        }

        public void Run(Action onAllFinished)
        {
            _onAllFinished = onAllFinished;
            FinishOnePanel();
        }

        public void FinishOnePanel()
        {
            if (_panels.Count > 0)
            {
                _panels.Dequeue()();
                return;
            }
            Action done = _onAllFinished;
            _onAllFinished = null;
            if (done != null)
                done();
        }
    }
}
