/*
 * Runs the match-3 board as a single MonoBehaviour that owns the grid, queues gameplay work into a
 * Commander, and advances that work frame by frame. A swap, prop use or bomb tap sets isStable to
 * false, which starts a round. Each Update then steps the commander, refills cells from prev
 * chains and generators, and settles finished falls. Once no commands remain, it checks collapse
 * matches, stable-state tasks, combos, camera moves and once-per-round tasks, and finally sets
 * isStable back to true, which ends the round. Hits flow through EliminateCell into obstacle,
 * element or addition handling, which update level targets and queue commands. Side eliminations
 * and shakes are gathered in shared lists and flushed afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuabeRex;
using QuabeRex.Utils;

public partial class Engine : MonoBehaviour
{

    /// <summary>
    /// Created on first access to Instance and cleared in OnDestroy, so the next access after the
    /// component is destroyed builds a fresh engine.
    /// </summary>
    private static Engine s_instance;

    /// <summary>
    /// Offsets are read as x = column step and y = row step throughout, as in row + (int)dir.y and
    /// col + (int)dir.x.
    /// </summary>
    public static readonly Vector2[] SIDE_DIRECTIONS = { Vector2.up, Vector2.down, Vector2.left, Vector2.right };
    /// <summary>
    /// The four diagonal offsets in the same x = column, y = row convention as SIDE_DIRECTIONS.
    /// </summary>
    public static readonly Vector2[] DIAGONAL_DIRECTIONS = { new Vector2(1, 1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(-1, -1) };
    /// <summary>
    /// All eight neighbours: the four side offsets first, then the four diagonals.
    /// </summary>
    public static readonly Vector2[] ADJACENT_DIRECTIONS = 
    {
        new Vector2(0,1), 
        new Vector2(0,-1), 
        new Vector2(-1,0),
        new Vector2(1,0),
        new Vector2(-1,-1),
        new Vector2(-1,1),
        new Vector2(1,-1),
        new Vector2(1,1),
    };

    /// <summary>
    /// Starts at Destroyed. Create moves it to Created, Init to Initialized, Run to RoundRunning
    /// and Stop to RoundEnded. isCreated and isInitialized compare with &gt;=, so they depend on
    /// the declared order of EngineState.
    /// </summary>
    private EngineState _state = EngineState.Destroyed;
    private LevelModel _level;
    private GridModel _grid;
    /// <summary>
    /// Created lazily by CanReplaceElement. It records elements already picked for replacement, so
    /// one element is not chosen twice in a round. ClearRoundBasedData empties it.
    /// </summary>
    private List<ElementModel> _replaceList;

    /// <summary>
    /// Filled and sorted by reward in FindExistBombs, then handed to TriggerJammingBomb by
    /// TriggerBomb.
    /// </summary>
    private List<ElementModel> _existBombs = new List<ElementModel>();

    /// <summary>
    /// Runs in parallel with _sideElimSourceData. Entry i here is a neighbour cell to hit by side
    /// elimination, and entry i there describes the eliminated element that caused it.
    /// EliminateElement appends to both lists and StartSideEliminate drains both.
    /// </summary>
    private List<CellModel> _sideElimCells = new List<CellModel>();
    private List<SideElimData> _sideElimSourceData = new List<SideElimData>();

    /// <summary>
    /// Holds only the cells of the match currently being queued inside EliminateMatches, and is
    /// cleared after each match. EliminateElement refuses to side-eliminate cells in this set.
    /// </summary>
    private HashSet<CellModel> _currCheckMatchCells = new HashSet<CellModel>();

    /// <summary>
    /// Maps each element that finished a move to the direction it arrived from. It is exposed
    /// through MoveDoneElements and drained every frame by HandleMoveDoneElements.
    /// </summary>
    private Dictionary<ElementModel, Vector2> _moveDoneElements;
    /// <summary>
    /// Elements whose landing was held back by one frame because the element behind them was still
    /// moving. They are settled first on the next HandleMoveDoneElements call.
    /// </summary>
    private Dictionary<ElementModel, Vector2> _lastFrameMoveDoneElements;
    /// <summary>
    /// Cells that could not receive from their prev cell or from a generator. Rebuilt on every
    /// NewMoveElements call and then searched for sideways slide-ins.
    /// </summary>
    private List<CellModel> _cellsWaitingForFlank;

    /// <summary>
    /// Maps an eliminated element to the element that should appear in its place later.
    /// Dictionary.Add throws if the same eliminated element is registered twice.
    /// </summary>
    private Dictionary<ElementModel, ElementModel> _delayBornElems = new Dictionary<ElementModel, ElementModel>();

    /// <summary>
    /// Built by InitAllTargetFinders and sorted by descending Priority. ElimFishCmd and
    /// ElimFishOtherCmd receive this list, so it must be built before any fish is eliminated.
    /// </summary>
    private List<TargetFinder> _sharedFishFinders;
    /// <summary>
    /// Same as the fish list, but handed to ElimFireWorkCmd.
    /// </summary>
    private List<TargetFinder> _sharedFireWorkFinders;

    /// <summary>
    /// Per-cell shake instructions collected during elimination. Only the first registration for a
    /// cell is kept, and StartSideShake plays them all and clears the dictionary.
    /// </summary>
    private Dictionary<CellModel, ElementShakeInfo[]> _sideShakeCells = new Dictionary<CellModel, ElementShakeInfo[]>();
   
    private Matcher _matcher;
    private Commander _commander;
    private UnMatch.UnMatchHandler _unmatcher;
    private RoundInfo _roundInfo;

    /// <summary>
    /// True while the board is idle. The setter turns changes into round starts and round ends.
    /// </summary>
    private bool _isStable = true;
    private List<ElementModel> _alternateFlyMobs;
    private MiceHelper _miceHelper;
    /// <summary>
    /// Generator cell → move commands for elements spawned there, oldest first.
    /// CreateNewElementView uses the newest entry to place the next spawned element behind it, and
    /// NewMoveElements removes entries that have reached the generator cell.
    /// </summary>
    private Dictionary<CellModel, List<MoveElementCmd>> _newElems;

    /// <summary>
    /// _comboMatchCount and _comboElimCount feed ShowCombo and are reset by ResetComboInfo at round
    /// start and after each ShowCombo.
    /// </summary>
    private int _comboMatchCount;
    private int _comboElimCount;
    /// <summary>
    /// Matches queued in the current round, including cascades. It drives the escalating match
    /// sound and is reset in EndRound.
    /// </summary>
    private int _matchCount;
    private int _scoreCount;
    /// <summary>
    /// Refreshed in Update each time the commander empties. PassMultipleHit decides whether a
    /// repeated hit on the same target and position still counts.
    /// </summary>
    private ElimChecker _elimChecker;

    public Engine()
    {
    }

    /// <summary>
    /// Lazily builds the engine: a new GameObject named "Engine", the component added to it, then
    /// Create. The result is only in the Created state; Init must still be given a level before
    /// play.
    /// </summary>
    public static Engine Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject();
                go.name = "Engine";
                s_instance = go.AddComponent<Engine>();
                s_instance.Create();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Builds one weight per ElementColor value, indexed by the enum's integer value. Sources are
    /// tried in this order: the level's confUnmatchColors, then the item generator manager's
    /// available colours, then the level's raw colour weights. Colours a source does not mention
    /// keep weight 0.
    /// </summary>
    public static int[] GetDefaultColorWeights()
    {
        int[] weights = new int[System.Enum.GetNames(typeof(ElementColor)).Length];

        var manager = LevelController.Current.level.ItemGeneratorManager;
        if (LevelController.Current.level.confUnmatchColors != null)
        {
            var confUnmatchColors = LevelController.Current.level.confUnmatchColors;
            foreach (var type in confUnmatchColors.Keys)
            {
                weights[(int)type] = confUnmatchColors[type];
            }
        }

        else if (manager != null)
        {
            Dictionary<ElementColor, int> colors = manager.GetAvailableElementColors();
            foreach (ElementColor type in colors.Keys)
            {
                weights[(int)type] = colors[type];
            }
        }
        else
        {
            // CopyTo with offset 1 leaves index 0 at zero and shifts every level weight up by one.
            // For example, with 7 colour slots and levelColorWeight {5,0,3}, the result is
            // {0,5,0,3,0,0,0}. The copy throws if levelColorWeight has more entries than there are
            // colour slots minus one.
            int[] colorWeights = LevelController.Current.level.levelGeneratorModels.levelColorWeight;
            colorWeights.CopyTo(weights, 1);
        }

        return weights;
    }

    /// <summary>
    /// Returns the integer values of colours with a positive weight, reading from the same three
    /// sources in the same order as GetDefaultColorWeights. An empty list means no source gave any
    /// colour a weight.
    /// </summary>
    public static List<int> GetAllUsedColorTypes()
    {
        List<int> types = new List<int>();

        var manager = LevelController.Current.level.ItemGeneratorManager;
        if (LevelController.Current.level.confUnmatchColors != null)
        {
            var confUnmatchColors = LevelController.Current.level.confUnmatchColors;
            foreach (var type in confUnmatchColors.Keys)
            {
                if (confUnmatchColors[type] > 0)
                {
                    types.Add((int)type);
                }
            }
        }
        else if (manager != null)
        {
            Dictionary<ElementColor, int> colors = manager.GetAvailableElementColors();
            foreach (ElementColor type in colors.Keys)
            {
                if (colors[type] > 0)
                {
                    types.Add((int)type);
                }
            }
        }
        else
        {
            // Level weights start at Red, as in GetDefaultColorWeights: levelColorWeight[i] is
            // colour i + 1.
            int[] colorWeights = LevelController.Current.level.levelGeneratorModels.levelColorWeight;
            for (int i = 0; i < colorWeights.Length; i++)
            {
                if (colorWeights[i] > 0)
                {
                    types.Add(i + 1);
                }
            }
        }

        return types;
    }

    /// <summary>
    /// Raised from the private state setter with the new state, and only when the state actually
    /// changes.
    /// </summary>
    public delegate void StateChangeHandler(EngineState state);
    public event StateChangeHandler StateChangeEvent;

    public Dictionary<ElementModel, Vector2> MoveDoneElements { get { return _moveDoneElements; } }

    public GridModel grid { get { return _grid; } set { _grid = value; } }

    /// <summary>
    /// Setting true ends the round through Stop. Setting false starts a round through Run unless
    /// one is already running, so repeated false writes during a round do nothing. Update writes
    /// true only after passing its isRoundRunning check, and Stop then leaves RoundEnded, so Update
    /// triggers one Stop per round.
    /// </summary>
    public bool isStable
    {
        get { return _isStable; }
        set
        {
            _isStable = value;

            if (_isStable)
            {
                Stop();
            }
            else
            {
                if (_state != EngineState.RoundRunning)
                {
                    Run();
                }
            }
        }
    }

    public RoundInfo round
    {
        get { return _roundInfo; }
    }

    public EngineState state
    {
        get { return _state; }
        // Assigning the current value returns early, so StateChangeEvent fires only on real
        // transitions.
        private set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;

            if (StateChangeEvent != null)
            {
                StateChangeEvent(_state);
            }
        }
    }

    public bool isDestroyed
    {
        get { return _state == EngineState.Destroyed; }
    }

    public bool isCreated
    {
        get { return _state >= EngineState.Created; }
    }

    public bool isInitialized
    {
        get { return _state >= EngineState.Initialized; }
    }

    public bool isRoundRunning
    {
        get { return _state == EngineState.RoundRunning; }
    }

    public bool isRoundEnded
    {
        get { return _state == EngineState.RoundEnded; }
    }

    /// <summary>
    /// Writes the field directly, bypassing the setter. StateChangeEvent is not raised, and
    /// EndRound and ClearRoundBasedData are not run.
    /// </summary>
    public void setCheatRoundEnd()
    {
        _state = EngineState.RoundEnded;
    }

    private Grid currGridView
    {
        get
        {
            return LevelController.Current.currGridView;
        }
    }

    public List<ElementModel> alternateFlyMobs
    {
        get
        {
            return _alternateFlyMobs;
        }
    }

    /// <summary>
    /// Allocates every helper and per-frame collection. It is called once, from Instance, before
    /// any other method can reach these fields.
    /// </summary>
    private void Create()
    {
        _matcher = new Matcher();
        _roundInfo = new RoundInfo();
        _commander = new Commander();
        _miceHelper = new MiceHelper();
        _elimChecker = new ElimChecker();
        _newElems = new Dictionary<CellModel, List<MoveElementCmd>>();
        _alternateFlyMobs = new List<ElementModel>();
        _moveDoneElements = new Dictionary<ElementModel, Vector2>();
        _lastFrameMoveDoneElements = new Dictionary<ElementModel, Vector2>();
        _cellsWaitingForFlank = new List<CellModel>();
        _unmatcher = new UnMatch.UnMatchHandler();
        state = EngineState.Created;
    }

    /// <summary>
    /// Keeps the level, runs each of its grids through the unmatcher's UnmatchAll, and fills the
    /// fly-mob reserve without animation. _grid is not set here; it comes through the grid
    /// property.
    /// </summary>
    public void Init(LevelModel level)
    {
        _level = level;

        for (int i = 0; i < _level.grids.Count; i++)
        {
            GridModel grid = _level.grids[i];
            CheckAndAdjustForOpening(grid);
        }

        CreateAlternateFlyMobs(false);

        state = EngineState.Initialized;
    }

    /// <summary>
    /// Clearing s_instance lets Instance build a new engine later. Moving to Destroyed makes
    /// isCreated and isInitialized false.
    /// </summary>
    void OnDestroy()
    {
        s_instance = null;
        state = EngineState.Destroyed;
    }

    /// <summary>
    /// StartRound resets combo counters and round info before the state changes, so
    /// StateChangeEvent listeners see a fresh round.
    /// </summary>
    private void Run()
    {
        StartRound();

        state = EngineState.RoundRunning;
    }

    /// <summary>
    /// EndRound must run before ClearRoundBasedData because it reads this round's flags, and the
    /// state change is raised in between. Element z-orders are reset last, once the board is
    /// settled.
    /// </summary>
    private void Stop()
    {
        EndRound();

        state = EngineState.RoundEnded;

        ClearRoundBasedData();

        currGridView.ResetElementZOrders();
    }

    /// <summary>
    /// Empties the popcorn replacement reservations and the mouse helper's wild-mouse data, then
    /// clears the static per-round state of the fish, firework and colour-bomb commands.
    /// </summary>
    private void ClearRoundBasedData()
    {
        if (_replaceList != null)
        {
            _replaceList.Clear();
        }

        if (_miceHelper != null)
        {
            _miceHelper.ClearWildMouse();
        }

        ClearRoundBasedDataStatic();
    }

    /// <summary>
    /// Static so these command-level caches can be cleared without an engine instance. The
    /// marked-cell sets keep fish and firework hits within one round from sharing targets, and the
    /// firework counter restarts at zero.
    /// </summary>
    public static void ClearRoundBasedDataStatic()
    {
        ElimFishCmd.ClearFishMarkedCells();
        ElimFireWorkCmd.ClearMarkedCells();
        ElimFireWorkCmd.sharedElimCount = 0;
        ElimColorCmd.Reset();
    }

    private void StartRound()
    {
        ResetComboInfo();

        _roundInfo.Start();
    }

    /// <summary>
    /// Records round statistics before _roundInfo.End. The fairy is told about the round end only
    /// after a swap, bombRound counts rounds where any bomb went off, and continuousElim is a
    /// histogram of cascade counts.
    /// </summary>
    private void EndRound()
    {
        if (_roundInfo.isSwapDoneThisRound)
        {
            ElementFairy fairy = LevelController.Current.currGridView.GetShip();
            if (fairy != null)
            {
                fairy.OnRoundEnded();
            }
        }

        if (_roundInfo.isAnyBombExploded)
        {
            LevelController.Current.levelLog.bombRound++;
        }

        if (_roundInfo.collapseTimes >= 0)
        {
            // Cascade counts of 9 or more share the last bucket. For example, collapseTimes 12
            // gives index 9, and 0 gives index 0.
            int index = Mathf.Min(9, _roundInfo.collapseTimes);
            LevelController.Current.levelLog.continuousElim[index]++;
        }

        _roundInfo.End();

        _matchCount = 0;
    }

    /// <summary>
    /// Adds a priority-1000 finder for the forced element or obstacle type, if either is set. That
    /// puts it ahead of the 900-priority mode finders after InitAllTargetFinders sorts the lists.
    /// </summary>
    private void CheckAndInitForcedTargetFinders()
    {
        if (_level.fishTargetModel == null)
        {
            return;
        }
        if (_level.fishTargetModel.forcedElement != ElementType.None)
        {
            var certainItemsFinder = new CertainItemsFinder(_level.fishTargetModel.forcedElement, ObstacleType.None, AdditionType.None,CollectionType.None);
            certainItemsFinder.Priority = 1000;
            _sharedFishFinders.Add(certainItemsFinder);
        }
        if (_level.fishTargetModel.forcedObstacle != ObstacleType.None)
        {
            var certainItemsFinder = new CertainItemsFinder(ElementType.None, _level.fishTargetModel.forcedObstacle, AdditionType.None,CollectionType.None);
            certainItemsFinder.Priority = 1000;
            _sharedFishFinders.Add(certainItemsFinder);
        }
    }

    // 收集模式
    private void InitFindersForCollectTargetMode()
    {
        // Builds at most one finder per target kind (obstacle, addition, element), however many
        // targets of that kind exist. The fish and firework lists each get their own instance.
        bool priorityBasedOnRemainNum = false;
        if (_level.fishTargetModel != null)
        {
            priorityBasedOnRemainNum = _level.fishTargetModel.priorityBasedOnRemainNum;
        }
        bool hasObstacleFinder = false;
        bool hasAdditionFinder = false;
        bool hasElementFinder = false;
        for (int i = 0; i < _level.targets.Count; ++i)
        {
            TargetModel target = _level.targets[i];
            ItemType itemType = target.type;
            if (itemType == ItemType.Obstacle)
            {
                if (!hasObstacleFinder)
                {
                    hasObstacleFinder = true;

                    // fish
                    _sharedFishFinders.Add(new CollectObstacleFinder(_level, priorityBasedOnRemainNum));

                    // fire work
                    _sharedFireWorkFinders.Add(new CollectObstacleFinder(_level, priorityBasedOnRemainNum));
                }
            }
            else if (itemType == ItemType.Addition)
            {
                if (!hasAdditionFinder)
                {
                    hasAdditionFinder = true;

                    // fish
                    _sharedFishFinders.Add(new CollectAdditionFinder(_level, priorityBasedOnRemainNum));

                    // fire work
                    _sharedFireWorkFinders.Add(new CollectAdditionFinder(_level, priorityBasedOnRemainNum));
                }
            }
            else if (itemType == ItemType.Element)
            {
                ElementType elementType = (ElementType)target.subType;
                if (!hasElementFinder)
                {
                    // An element target whose type is in nonCollectableElements does not set
                    // hasElementFinder, so a later element target can still create the element
                    // finder.
                    if (!CollectElementFinder.nonCollectableElements.Contains(elementType))
                    {
                        hasElementFinder = true;

                        // fish
                        _sharedFishFinders.Add(new CollectElementFinder(_level, priorityBasedOnRemainNum));

                        // fire work
                        _sharedFireWorkFinders.Add(new CollectElementFinder(_level, priorityBasedOnRemainNum));
                    }
                }

                // Each purple Jelly or MarkedJelly target adds a PopcornBucketFinder to the
                // firework list when at least one popcorn bucket is active on _grid. _grid must
                // therefore be set before the finders are built.
                if (elementType == ElementType.Jelly || elementType == ElementType.MarkedJelly)
                {
                    ElementColor color = target.color;
                    if (color == ElementColor.Purple)
                    {
                        CellModel[] popcorns = GetActiveCells(_grid, ElementType.PopcornBucket);
                        if (popcorns != null)
                        {
                            _sharedFireWorkFinders.Add(new PopcornBucketFinder());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Targets every obstacle type except None, plus MusicNote elements, with one priority-900
    /// finder shared by both lists. An ExitMusicNoteFinder is also added to each list.
    /// </summary>
    private void InitFindersForExitMusicNoteMode()
    {
        HashSet<ObstacleType> obstacleTypes = new HashSet<ObstacleType>();
        ObstacleType[] allTypes = (ObstacleType[])System.Enum.GetValues(typeof(ObstacleType));
        for (int i = 0; i < allTypes.Length; i++)
        {
            if (allTypes[i] == ObstacleType.None)
            {
                continue;
            }
            obstacleTypes.Add(allTypes[i]);
        }
        HashSet<ElementType> elementTypes = new HashSet<ElementType>();
        elementTypes.Add(ElementType.MusicNote);
        CertainItemsFinder certainItemsFinder = new CertainItemsFinder(obstacleTypes, elementTypes, null, null);
        certainItemsFinder.Priority = 900;

        _sharedFishFinders.Add(certainItemsFinder);
        _sharedFishFinders.Add(new ExitMusicNoteFinder());

        _sharedFireWorkFinders.Add(certainItemsFinder);
        _sharedFireWorkFinders.Add(new ExitMusicNoteFinder());
    }

    /// <summary>
    /// Mode flags are tested independently, so a level with several modes gets all of their
    /// finders. A LawnmowerJellyFinder is always appended to the firework list whatever the mode.
    /// </summary>
    private void InitTargetFindersByMode()
    {
        LevelModeInfo _mode = LevelController.Current.mode;

        if (_mode.HasType(LevelModeType.CollectItems))
        {
            InitFindersForCollectTargetMode();
        }

        if (_mode.HasType(LevelModeType.SprawlJam))
        {
            _sharedFishFinders.Add(new SprawlJamFinder());
        }

        if (_mode.HasType(LevelModeType.FindEnvelope))
        {
            _sharedFireWorkFinders.Add(new EnvelopeFinder());
        }

        if(_mode.HasType(LevelModeType.FindAntique))
        {
            _sharedFireWorkFinders.Add(new BearFinder());
        }

        if (_mode.HasType(LevelModeType.FindMice))
        {
            CertainItemsFinder certainItemsFinder = new CertainItemsFinder(ElementType.MiceBox, ObstacleType.None, AdditionType.None, CollectionType.Mice);
            certainItemsFinder.Priority = 900;
            _sharedFireWorkFinders.Add(certainItemsFinder);
        }

        // 出音乐音符
        if (_mode.HasType(LevelModeType.ExitMusicNote))
        {
            InitFindersForExitMusicNoteMode();
        }

        // 够到棒棒糖
        if (_mode.HasType(LevelModeType.ReachLollipop))
        {
            CertainItemsFinder certainItemsFinder = new CertainItemsFinder(ElementType.None, ObstacleType.None, AdditionType.Cloud, CollectionType.None);
            certainItemsFinder.Priority = 900;
            _sharedFishFinders.Add(certainItemsFinder);
        }

        if (_mode.HasType(LevelModeType.DoorAndKey))
        {
            _sharedFireWorkFinders.Add(new DoorKeyFinder());
        }

        // 击打布谷鸟
        if (_mode.HasType(LevelModeType.CollectCuckooClock))
        {
            _sharedFireWorkFinders.Add(new CuckooClockFinder(_level));
        }

        //击中红地毯上的布卷
        if (_mode.HasType(LevelModeType.RedCarpet))
        {
            _sharedFireWorkFinders.Add(new RedCarpetRollsFinder());
        }

        if (_mode.HasType(LevelModeType.ToyTrain))
        {
            _sharedFireWorkFinders.Add(new TrainTicketFinder());
        }

        _sharedFireWorkFinders.Add(new LawnmowerJellyFinder(_level));
    }

    private void InitDefaultTargetFinders()
    {
        _sharedFishFinders.Add(new DefaultTargetFinder());
    }

    /// <summary>
    /// Rebuilds both finder lists from scratch: the default finder, then mode finders, then forced
    /// ones. Each list is then sorted by descending Priority. List.Sort is not stable, so finders
    /// with equal priority have no guaranteed order.
    /// </summary>
    public void InitAllTargetFinders()
    {
        _sharedFishFinders = new List<TargetFinder>();
        _sharedFireWorkFinders = new List<TargetFinder>();

        InitDefaultTargetFinders();
        InitTargetFindersByMode();
        CheckAndInitForcedTargetFinders();

        _sharedFishFinders.Sort(
            delegate (TargetFinder x, TargetFinder y)
            {
                return y.Priority.CompareTo(x.Priority);
            }
            );

        _sharedFireWorkFinders.Sort(
            delegate (TargetFinder x, TargetFinder y)
            {
                return y.Priority.CompareTo(x.Priority);
            }
            );
    }

    public void CheckAndAdjustForOpening(GridModel grid)
    {
        _unmatcher.UnmatchAll(grid);
    }

    /// <summary>
    /// Looks for matches that formed after pieces fell, across the whole active range. When there
    /// are any, it counts one more cascade and queues their elimination. Update uses the true
    /// result to keep waiting instead of ending the round.
    /// </summary>
    public bool CheckCollapseable(GridModel grid)
    {
        var amInfos = _matcher.GetCollapseMatchInfos(grid, grid.activeRange);
        if (amInfos != null)
        {
            _roundInfo.collapseTimes++;
            EliminateMatches(amInfos);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when at least one swap on _grid would do something. It reuses the random-order search,
    /// which stops at the first pair found.
    /// </summary>
    public bool CheckSwappable()
    {
        var result = GetRandomSwapablePairs(_grid, _grid.activeRange);
        return (result != null);
    }

    /// <summary>
    /// When the matcher reshuffles, position weights are rebuilt for the new layout and the
    /// affected cells are returned. Otherwise an empty list is returned. The tracker records the
    /// attempt either way.
    /// </summary>
    public List<CellModel> Shuffle()
    {
        List<CellModel> list;
        bool shuffled = _matcher.Shuffle(_grid, out list);
        if (shuffled)
        {
            _grid.InitPosWeights();
        }
        else
        {
            list = new List<CellModel>();
        }
        GamePlayTracker.Instance.TrackShuffle();
        return list;
    }

    /// <summary>
    /// Returns every useful swap in the range, sorted by weight with the highest first, or null
    /// when there is none. The range must lie inside the active range and span at least two cells
    /// in one direction. Pairing each cell only with its row+1 and col+1 neighbours tests every
    /// adjacent pair exactly once.
    /// </summary>
    public List<SwapablePair> GetAllSwapablePairs(GridRange range)
    {
        if (!grid.activeRange.Contains(range) || (range.rowSpan < 2 && range.colSpan < 2))
        {
            return null;
        }

        Vector2[] directions = { Vector2.up, Vector2.right };

        List<SwapablePair> pairs = new List<SwapablePair>();

        int minRow = range.minRow;
        int minCol = range.minCol;
        int maxRow = range.maxRow + 1;
        int maxCol = range.maxCol + 1;

        for (int row = minRow; row < maxRow; row++)
        {
            for (int col = minCol; col < maxCol; col++)
            {
                CellModel cell = grid.GetCellAt(row, col);
                if (cell == null || !cell.swapable)
                {
                    continue;
                }

                for (int i = 0; i < directions.Length; i++)
                {
                    Vector2 dir = directions[i];
                    GridPosition nextPos = new GridPosition(row + (int)dir.y, col + (int)dir.x);
                    if (!range.Contains(nextPos))
                    {
                        continue;
                    }
                    SwapablePair pair = TrySwapping(cell, _grid.GetCellAt(nextPos.row, nextPos.col));
                    if (pair != null)
                    {
                        pairs.Add(pair);
                    }
                }
            }
        }

        if (pairs.Count > 0)
        {
            pairs.Sort(delegate (SwapablePair p1, SwapablePair p2)
            {
                return p2.weight - p1.weight;
            });
            return pairs;
        }
        return null;
    }

    /// <summary>
    /// Returns the first useful swap found, starting from a random cell and wrapping around, or
    /// null. Example: minRow 2, rowSpan 5 and a random remainder of 1 give startRow 3, so rows are
    /// visited in the order 5, 6, 2, 3, 4. Every row, and likewise every column, is visited exactly
    /// once.
    /// </summary>
    public SwapablePair GetRandomSwapablePairs(GridModel grid, GridRange range)
    {
        if (!grid.activeRange.Contains(range) || (range.rowSpan < 2 && range.colSpan < 2))
        {
            return null;
        }

        System.Random random = new System.Random();

        int rowSpan = range.rowSpan;
        int colSpan = range.colSpan;
        int startRow = random.Next() % rowSpan + range.minRow;
        int startCol = random.Next() % colSpan + range.minCol;

        Vector2[] directions = { Vector2.up, Vector2.right };

        for (int index1 = 0; index1 < rowSpan; index1++)
        {
            int row = range.minRow + (startRow + index1) % rowSpan;
            for (int index2 = 0; index2 < colSpan; index2++)
            {
                int col = range.minCol + (startCol + index2) % colSpan;


                CellModel cell = grid.GetCellAt(row, col);
                if (cell == null || !cell.swapable)
                {
                    continue;
                }

                for (int i = 0; i < directions.Length; i++)
                {
                    Vector2 dir = directions[i];
                    GridPosition nextPos = new GridPosition(row + (int)dir.y, col + (int)dir.x);
                    if (!range.Contains(nextPos))
                    {
                        continue;
                    }
                    SwapablePair pair = TrySwapping(cell, _grid.GetCellAt(nextPos.row, nextPos.col));
                    if (pair != null)
                    {
                        return pair;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Tests what a swap would do without keeping it. For types that need a match result, the cells
    /// are swapped, matches are queried at both cells, and they are swapped back; swapping twice
    /// restores both obstacles and elements. Returns null when a border blocks the pair, the type
    /// is None, or a normal swap makes no match. Bomb-with-bomb and other combo types return a pair
    /// without the trial swap.
    /// </summary>
    public SwapablePair TrySwapping(CellModel activeCell, CellModel passiveCell)
    {
        if (grid.IsBorderBlock(activeCell, passiveCell))
        {
            return null;
        }

        SwapType type = SwapablePair.GetSwapType(activeCell, passiveCell);

        if (type == SwapType.None)
        {
            return null;
        }

        SwapablePair pair = null;

        if (type == SwapType.Normal)
        {
            SwapCell(activeCell, passiveCell, true, true);

            // After the trial swap, passiveCell holds the active cell's old contents, so
            // matchInfo1 is the match made by the moved active piece.
            MatchInfo matchInfo1 = _matcher.GetMatchAt(grid, passiveCell, passiveCell.pos);
            MatchInfo matchInfo2 = _matcher.GetMatchAt(grid, activeCell, activeCell.pos);
            if (matchInfo1 != null || matchInfo2 != null)
            {
                // When only the second query matched, the cells go in reversed order so the single
                // MatchInfo fills the first match slot.
                if (matchInfo1 == null)
                {
                    pair = new SwapablePair(SwapType.Normal, passiveCell, activeCell, matchInfo2, null);
                }
                else if (matchInfo2 == null)
                {
                    pair = new SwapablePair(SwapType.Normal, activeCell, passiveCell, matchInfo1, null);
                }
                else
                {
                    pair = new SwapablePair(SwapType.Normal, activeCell, passiveCell, matchInfo1, matchInfo2);
                }
            }

            SwapCell(activeCell, passiveCell, true, true);
        }
        else if (type == SwapType.Striped_Normal || type == SwapType.Square_Normal || type == SwapType.Cross_Normal || type == SwapType.Color)
        {
            SwapCell(activeCell, passiveCell, true, true);

            MatchInfo matchInfo1 = _matcher.GetMatchAt(grid, passiveCell, passiveCell.pos);
            MatchInfo matchInfo2 = _matcher.GetMatchAt(grid, activeCell, activeCell.pos);
            if (matchInfo1 != null || matchInfo2 != null)
            {
                if (matchInfo1 == null)
                {
                    pair = new SwapablePair(type, passiveCell, activeCell, null, null);
                    pair.activeMatchInfo = matchInfo2;
                    pair.passiveMatchInfo = null;
                }
                else
                {
                    pair = new SwapablePair(type, activeCell, passiveCell, null, null);
                    pair.activeMatchInfo = matchInfo1;
                    pair.passiveMatchInfo = matchInfo2;
                }
            }
            else
            {
                // A striped, square or cross bomb, or a colour bomb, swapped with a normal piece
                // is still a valid move without any match, so a pair is returned with no match
                // data.
                pair = new SwapablePair(type, activeCell, passiveCell, null, null);
            }
            SwapCell(activeCell, passiveCell, true, true);
        }
        else
        {
            pair = new SwapablePair(type, activeCell, passiveCell, null, null);
        }
        return pair;
    }

    /// <summary>
    /// Marks the swap for this round and logs it as a failed operation when it neither fires a bomb
    /// nor matches a target item. The round is started before the cells are really exchanged, and
    /// EliminateSwap then reads the post-swap cells.
    /// </summary>
    public void DoSwapping(SwapablePair pair)
    {
        _roundInfo.isSwapDoneThisRound = true;

        if (CheckIfSwapFailedOperation(pair))
        {
            LevelController.Current.levelLog.failedOperation++;
        }

        isStable = false;

        SwapCell(pair.activeCell, pair.passiveCell, true, true);
        EliminateSwap(pair);
    }

    /// <summary>
    /// A swap counts as failed unless a bomb is swapped, a matched group forms a bomb, or a matched
    /// element is one of the level's target items (GetTargetIndexByItem returns a positive index).
    /// </summary>
    private bool CheckIfSwapFailedOperation(SwapablePair pair)
    {
        if (pair.activeCell.HasElement() && pair.activeCell.element.isBomb)
        {
            return false;
        }
        if (pair.passiveCell.HasElement() && pair.passiveCell.element.isBomb)
        {
            return false;
        }

        if (pair.activeMatchInfo != null)
        {
            if (pair.activeMatchInfo.complex != null && pair.activeMatchInfo.complex.isBomb)
            {
                return false;
            }
            ElementModel element = pair.activeCell.element;
            if (element != null &&
            LevelController.Current.level.GetTargetIndexByItem(ItemType.Element, (int)element.type, element.color) > 0)
            {
                return false;
            }
        }
        if (pair.passiveMatchInfo != null)
        {
            if (pair.passiveMatchInfo.complex != null && pair.passiveMatchInfo.complex.isBomb)
            {
                return false;
            }
            ElementModel element = pair.passiveCell.element;
            if (element != null &&
            LevelController.Current.level.GetTargetIndexByItem(ItemType.Element, (int)element.type, element.color) > 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Exchanges obstacles and/or elements between two cells and re-stamps each model's position.
    /// When both cells had elements, their min-position weights are swapped; otherwise each
    /// remaining element recomputes its weight for its new cell. A null cell makes the call a
    /// no-op.
    /// </summary>
    public void SwapCell(CellModel cell1, CellModel cell2, bool obstacle, bool element)
    {
        if (cell1 == null || cell2 == null)
        {
            return;
        }

        if (obstacle)
        {
            ObstacleModel obs1 = cell1.obstacle;
            ObstacleModel obs2 = cell2.obstacle;

            cell1.obstacle = obs2;
            cell2.obstacle = obs1;

            if (cell1.obstacle != null)
            {
                cell1.obstacle.SetPosition(cell1.row, cell1.col);
            }
            if (cell2.obstacle != null)
            {
                cell2.obstacle.SetPosition(cell2.row, cell2.col);
            }
        }

        if (element)
        {
            ElementModel elem1 = cell1.element;
            ElementModel elem2 = cell2.element;

            cell1.ReplaceElement(elem2);
            cell2.ReplaceElement(elem1);

            if (cell1.element != null)
            {
                cell1.element.SetPosition(cell1.row, cell1.col);
            }
            if (cell2.element != null)
            {
                cell2.element.SetPosition(cell2.row, cell2.col);
            }

            if (elem1 != null && elem2 != null)
            {
                elem1.SwapMinPosWeights(elem2);
            }
            else
            {
                if (cell1.element != null)
                {
                    cell1.element.UpdateMinPosWeight(cell1);
                }
                if (cell2.element != null)
                {
                    cell2.element.UpdateMinPosWeight(cell2);
                }
            }
        }
    }

    /// <summary>
    /// Copies cell2's obstacle and/or element into cell1 without clearing cell2, so the same model
    /// is referenced from both cells until the caller changes cell2.
    /// </summary>
    public void ReplaceCell(CellModel cell1, CellModel cell2, bool obstacle, bool element)
    {
        if (cell1 == null || cell2 == null)
        {
            return;
        }

        if (obstacle)
        {
            cell1.obstacle = cell2.obstacle;
            if (cell1.obstacle != null)
            {
                cell1.obstacle.SetPosition(cell1.row, cell1.col);
            }
        }

        if (element)
        {
            cell1.ReplaceElement(cell2.element);

            if (cell1.element != null)
            {
                cell1.element.SetPosition(cell1.row, cell1.col);
            }
        }
    }

    /// <summary>
    /// Puts the element in the cell and re-stamps its position. element must be non-null, because
    /// SetPosition is called on it unconditionally.
    /// </summary>
    public void ReplaceCellElement(CellModel cell, ElementModel element)
    {
        cell.ReplaceElement(element);
        element.SetPosition(cell.row, cell.col);
    }

    /// <summary>
    /// Picks one random jelly or marked-jelly cell in the current grid's active range and replaces
    /// it with a gift element from the level, with a bomb animation. Nothing happens if there is no
    /// jelly.
    /// </summary>
    public void GiftComplex()
    {
        GridModel grid = LevelController.Current.level.currentGrid;

        List<CellModel> jellys = new List<CellModel>();

        GridRange range = grid.activeRange;
        int minRow = range.minRow;
        int minCol = range.minCol;
        int maxRow = range.maxRow;
        int maxCol = range.maxCol;

        for (int row = maxRow; row >= minRow; row--)
        {
            for (int col = minCol; col <= maxCol; col++)
            {
                CellModel cellMode = grid.GetActiveCellAt(row, col);
                if (cellMode == null || cellMode.element == null)
                {
                    continue;
                }
                if (!cellMode.element.IsJellyOrMarkedJelly)
                {
                    continue;
                }

                jellys.Add(cellMode);

            }
        }
        if (jellys.Count == 0)
        {
            return;
        }
        int index = UnityEngine.Random.Range(0, jellys.Count);
        CellModel jelly = jellys[index];
        ElementModel newElem = _level.GenerateGiftElement();
        ReplaceElement(jelly.element, newElem, true, true);

        Element v_newElem = currGridView.GetElement(newElem);
        v_newElem.ShowBombAnim();
    }

    /// <summary>
    /// Returns the first argument cell that has jam, or null. When several cells have jam, argument
    /// order decides which one is returned.
    /// </summary>
    public CellModel hasJamInCells(params CellModel[] cellmodels)
    {
        return hasJamInCellArrays(cellmodels);
    }

    /// <summary>
    /// Scans in list order and stops at the first cell with jam. Null entries are skipped, and a
    /// null list yields null.
    /// </summary>
    public CellModel hasJamInCellArrays(List<CellModel> cellmodels)
    {
        CellModel resCell = null;
        if (cellmodels != null)
        {
            for (int i = 0; i < cellmodels.Count; i++)
            {
                if (cellmodels[i] != null && cellmodels[i].hasJam)
                {
                    resCell = cellmodels[i];
                    break;
                }
            }
        }
        return resCell;
    }

    public CellModel hasJamInCellArrays(CellModel[] cellmodels)
    {
        CellModel resCell = null;
        if (cellmodels != null)
        {
            for (int i = 0; i < cellmodels.Length; i++)
            {
                if (cellmodels[i] != null && cellmodels[i].hasJam)
                {
                    resCell = cellmodels[i];
                    break;
                }
            }
        }
        return resCell;
    }

    //出现蜂蜜
    public bool SplashHoney(CellModel cell)
    {
        // Returns false without changes when the cell cannot take honey.
        if (!cell.CanHoney)
        {
            return false;
        }
        AdditionModel honey = cell.AddAddition(AdditionType.Honey, 1);
        // Every splash adds a required honey item to the targets. When AddAddition returns a model
        // other than the one now on the cell, one requirement of that returned addition's type is
        // taken back.
        _level.TryAddReqItemToTargets(ItemType.Addition, (int)AdditionType.Honey, ElementColor.None);
        if (honey != null && honey != cell.addition)
        {
            _level.TryReduceReqItemToTargets(ItemType.Addition, (int)honey.type, ElementColor.None);
        }

        _commander.AddCommand(new AddAdditionCmd(cell.addition, 1, honey), 0, false);

        return true;
    }

    //出现果酱
    public bool SprawlJam(CellModel cell, float delay)
    {
        // A cell is jammed at most once: repeated calls return false, and only the first one
        // counts toward a jam target and queues the spread animation after delay.
        if (cell.hasJam)
        {
            return false;
        }
        cell.hasJam = true;
        LevelController.Current.level.TryAddElimItemToTargets(ItemType.Jam, 0, ElementColor.None);
        _commander.AddCommand(new SprawlJamCmd(cell, delay), 0, false);

        return true;
    }

    /// <summary>
    /// Consumes one target of the mob's colour, preferring Jelly, then Bomb, then MarkedJelly. The
    /// taken cell is removed from the shared target map, and emptied type lists are dropped, so two
    /// mobs never share a target. form is null for mobs flying in from the reserve, or the cell of
    /// a standby mob already on the board.
    /// </summary>
    private bool TryFlyMobAction(ElementModel flyMob, Dictionary<ElementColor, Dictionary<ElementType, List<CellModel>>> targets, CellModel form)
    {
        CellModel target = null;
        if (flyMob != null && targets != null)
        {
            if (targets.ContainsKey(flyMob.color))
            {
                Dictionary<ElementType, List<CellModel>> dic = targets[flyMob.color];
                ElementType[] types = { ElementType.Jelly, ElementType.Bomb, ElementType.MarkedJelly };
                foreach (ElementType type in types)
                {
                    if (dic.ContainsKey(type))
                    {
                        target = dic[type][0];
                        dic[type].RemoveAt(0);
                        if (dic[type].Count == 0)
                        {
                            dic.Remove(type);
                        }
                        break;
                    }
                }
            }
        }
        if (target != null)
        {
            FlyMobActionCmd cmd = new FlyMobActionCmd(flyMob, form, target);
            _commander.AddCommand(cmd, 0, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Queues the move. For a newly generated element it also appends the command to its
    /// generator's queue in _newElems, so the next spawn from that generator is placed behind this
    /// one.
    /// </summary>
    private void MoveElement(Element elementView, MoveElementInfo info)
    {
        MoveElementCmd cmd = new MoveElementCmd(info.element, info.direction, info.targetCell, info.generatorCell);
        _commander.AddCommand(cmd, 0, false);

        CellModel genCell = info.generatorCell;
        if (genCell != null)
        {
            List<MoveElementCmd> cmds = null;
            if (_newElems.ContainsKey(genCell))
            {
                cmds = _newElems[genCell];
            }
            else
            {
                cmds = new List<MoveElementCmd>();
                _newElems.Add(genCell, cmds);
            }
            cmds.Add(cmd);
        }
    }

    private void ReverseMove(CellModel fromCellModel, CellModel toCellModel, float delay)
    {
        ReverseMoveCmd cmd = new ReverseMoveCmd(fromCellModel, toCellModel);
        _commander.AddCommand(cmd, delay, false);
    }

    /// <summary>
    /// Removes an exitable element from the board and counts it toward its target. Its former cells
    /// get a 0.334 s receive delay so refill waits for the exit animation. AddScore ignores 0, so
    /// exiting adds no score.
    /// </summary>
    private void ExitElement(ElementModel element)
    {
        CellModel cell = _grid.GetCellAt(element.row, element.col);
        cell.element = null;

        SetCellRecvDelayTime(element.range, 0.334f);

        int factTargetIdx = _level.TryAddElimItemToTargets(ItemType.Element, (int)element.type, element.color);
        int score = 0;
        AddScore(score);
        ModelBinder.OnPropChanged(ModelPropKey.OnExitElement.ToString(), element);
        _commander.AddCommand(new ExitElementCmd(element, factTargetIdx), 0, false);
    }

    private void MoveBubbles(List<CellModel> bubbleCells)
    {
    }

    /// <summary>
    /// Builds move chains without side moves. Climbers with no prev cell leave the board through
    /// ExitClimberCmd, and every chain is moved as one MoveClimberCmd.
    /// </summary>
    private void MoveClimbers(List<CellModel> bubbleCells)
    {
        List<CellModel> targets = new List<CellModel>();
        List<List<CellModel>> commands = GetBubbleTargetChains(bubbleCells, false, ref targets);

        for (int i = 0; i < targets.Count; ++i)
        {
            _commander.AddCommand(new ExitClimberCmd(targets[i]), 0, false);
        }

        for (int i = 0; i < commands.Count; ++i)
        {
            _commander.AddCommand(new MoveClimberCmd(commands[i]), 0, false);
        }
    }

    /// <summary>
    /// Queues one state switch for every active alternater. Returns false when there is none.
    /// </summary>
    private bool ChangeAlternater()
    {
        CellModel[] alternaters = GetActiveCells(_grid, ElementType.Alternater);
        if (alternaters == null)
        {
            return false;
        }
        _commander.AddCommand(new SwitchAlternaterStateCmd(alternaters), 0, false);
        return true;
    }

    /// <summary>
    /// Decrements subType on every little mushroom and redraws its view. Returns true when at least
    /// one exists.
    /// </summary>
    private bool LittleMushroomGrowUp()
    {
        List<ElementModel> elementModel = _grid.GetAllLittleMushroomModels();
        for(int i = 0; i < elementModel.Count; i++)
        {
            elementModel[i].subType--;
            currGridView.GetElement(elementModel[i]).UpdateView();
        }
        return elementModel.Count > 0;
    }

    /// <summary>
    /// Fires up to amount nozzles, each at the active cell one step along its direction. Nozzles
    /// are shuffled only when fewer than all will fire, so which ones fire is random. Nozzles whose
    /// target cannot be bubbled are skipped and not counted, so fewer than amount may fire.
    /// </summary>
    public void SprayOutBubbles(int amount)
    {
        if (_grid.outBubbleNozzles == null || _grid.outBubbleNozzles.Count <= 0)
        {
            return;
        }
        OutBubbleNozzleModel[] nozzles = new OutBubbleNozzleModel[grid.outBubbleNozzles.Count];
        grid.outBubbleNozzles.CopyTo(nozzles);
        amount = Mathf.Min(amount, nozzles.Length);
        if (amount < nozzles.Length)
        {
            nozzles.ShuffleArray<OutBubbleNozzleModel>();
        }
        int count = 0;
        for (int i = 0; i < nozzles.Length; ++i)
        {
            OutBubbleNozzleModel nozzle = nozzles[i];
            int targetRow = nozzle.position.row + (int)nozzle.direction.y;
            int targetCol = nozzle.position.col + (int)nozzle.direction.x;
            CellModel cell = grid.GetActiveCellAt(targetRow, targetCol);
            if (cell != null && cell.CanBubbled)
            {
                _commander.AddCommand(new AddBubbleCmd(cell, nozzle), 0, false);
                count++;
                if (count >= amount)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// For each ready jam jar that has a view, plays its trigger and spreads jam to its chosen
    /// targets. Each target is delayed by that target's fly-animation time. Every jar's trigger
    /// cooldown is reset, even without a view. The result is true once any target was handed to
    /// SprawlJam.
    /// </summary>
    private bool TriggerJamJars()
    {
        bool triggered = false;
        List<CellModel> jars = GetWaitingTriggerCells(ElementType.JamJar);

        Grid gridView = LevelController.Current.currGridView;
        for (int i = 0; i < jars.Count; ++i)
        {
            ElementModel element = jars[i].element;
            Element ev = gridView.GetElement(element);
            if (ev != null)
            {
                ev.ShowTriggerAnim();
                SoundManager.Instance.JamJarEruption();

                List<CellModel> targets = GetJamJarTargets(jars[i]);
                float delay = 0;
                for (int t = 0; t < targets.Count; t++)
                {
                    CellModel target = targets[t];
                    delay = EffectController.Current.PlayTriggerFlyAnim(element, target.pos);
                    SprawlJam(target, delay);
                    triggered = true;
                }
            }
            element.ResetTriggerCD();
        }

        return triggered;
    }

    /// <summary>
    /// All ready popcorn buckets trigger together in one command.
    /// </summary>
    private bool TriggerPopcorns()
    {
        List<CellModel> popcorns = GetWaitingTriggerCells(ElementType.PopcornBucket);
        if (popcorns.Count > 0)
        {
            _commander.AddCommand(new TriggerPopcornBucketCmd(popcorns), 0, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cell filter for GetActiveCells: matches cells holding a lawnmower whose isInvincible flag is
    /// set.
    /// </summary>
    private bool GetReadyLawnmowers(CellModel cell)
    {
        return (cell != null && cell.HasElement() && cell.element.type == ElementType.Lawnmower && cell.element.isInvincible);
    }

    /// <summary>
    /// Queues a delayed run for every matching lawnmower. Returns true when at least one was
    /// queued.
    /// </summary>
    private bool LawnmowersToRun()
    {
        CellModel[] cells = GetActiveCells(_grid, GetReadyLawnmowers);
        if (cells != null && cells.Length > 0)
        {
            foreach (var item in cells)
            {
                _commander.AddCommand(new DelayElimLawnmower(item), 0, false);
            }
            return true;
        }
        return false;
    }


    // 爆米花桶把元素替换成爆米花
    public void ChangePopcorn(ElementModel elementToReplace, float delay)
    {
        // A marked jelly becomes marked popcorn, so the mark survives the replacement.
        var popcorn = elementToReplace.isMarkedJelly ? ElementModel.CreateMarkedPopcorn() : ElementModel.CreatePopcorn();
        _commander.AddCommand(new JammingTimeCmd(elementToReplace, popcorn, delay, false, JammingTimeCmd.Source.PopcornBucket), 0, false);
    }

    // 获取可替换成爆米花的目标
    public CellModel[] GetReplaceablePopcornTarget(GridPosition triggerPos, int amount)
    {
        // Popcorn
        CellModel[] cells = GetActiveCells(_grid, CellModel.VerifySpawnPopcorn, true);
        List<CellModel> target = new List<CellModel>();
        int alreadyAddCount = 0;
        if (cells != null)
        {
            for (int i = 0; i < cells.Length; ++i)
            {
                CellModel cell = cells[i];
                if (CanReplaceElement(cell.element))
                {
                    alreadyAddCount++;
                    target.Add(cell);
                }
                if (alreadyAddCount >= amount)
                {
                    break;
                }
            }
        }

        // popcorn marked jelly
        if (target.Count < amount)
        {
            cells = GetActiveCells(_grid, CellModel.VerifySpawnPopcornMarkedJelly, true);
            if (cells != null)
            {
                for (int i = 0; i < cells.Length; ++i)
                {
                    CellModel cell = cells[i];
                    if (CanReplaceElement(cell.element))
                    {
                        alreadyAddCount++;
                        target.Add(cell);
                    }
                    if (alreadyAddCount >= amount)
                    {
                        break;
                    }
                }
            }
        }

        return target.ToArray();
    }

    /// <summary>
    /// Works as a reservation: the first call for an element in a round returns true and records
    /// it, and every later call returns false until ClearRoundBasedData empties the list.
    /// </summary>
    public bool CanReplaceElement(ElementModel element)
    {
        if (_replaceList == null)
        {
            _replaceList = new List<ElementModel>();
        }
        for (int i = 0; i < _replaceList.Count; ++i)
        {
            if (_replaceList[i] == element)
            {
                return false;
            }
        }
        _replaceList.Add(element);
        return true;
    }
    /// <summary>
    /// Like TriggerJamJars, but every ready nozzle plays its trigger animation, and bubbles are
    /// sprayed 0.2 s later onto random bubble-wrapped targets. Cooldowns are reset for all nozzles.
    /// </summary>
    private bool TriggerBubbleNozzles()
    {
        bool triggered = false;
        List<CellModel> nozzles = GetWaitingTriggerCells(ElementType.BubbleNozzle);

        Grid gridView = LevelController.Current.currGridView;
        for (int i = 0; i < nozzles.Count; ++i)
        {
            ElementModel element = nozzles[i].element;
            Element ev = gridView.GetElement(element);
            ev.ShowTriggerAnim();

            CellModel[] targets = GetBubbleNozzleTargets(nozzles[i]);
            if (targets != null && targets.Length > 0)
            {
                _commander.AddCommand(new SprayBubblesCmd(element, targets), 0.2f, false);
                triggered = true;
            }
            element.ResetTriggerCD();
        }

        return triggered;
    }

    /// <summary>
    /// Tops the reserve up to two fly mobs, stopping early when the level returns
    /// ElementColor.None. With hasAnim the new ones are shown on the platform. Returns whether any
    /// were added.
    /// </summary>
    private bool CreateAlternateFlyMobs(bool hasAnim)
    {
        List<ElementModel> newAlternateFlyMobs = new List<ElementModel>();
        while (_alternateFlyMobs.Count < 2)
        {
            ElementColor color = LevelController.Current.level.CreateFlyMob();
            if (color == ElementColor.None)
            {
                break;
            }
            ElementModel elem = ElementModel.CreateFlyMob(color);
            newAlternateFlyMobs.Add(elem);
            _alternateFlyMobs.Add(elem);
        }
        if (hasAnim)
        {
            AlternateFlyMobsShow(newAlternateFlyMobs);
        }
        return newAlternateFlyMobs.Count > 0;
    }

    public void AlternateFlyMobsShow(List<ElementModel> newAlternateFlyMobs)
    {
        for (int i = 0; i < newAlternateFlyMobs.Count; i++)
        {
            LevelController.Current.alternateFlyMobPlatform.AddMob(newAlternateFlyMobs[i]);
        }
    }

    /// <summary>
    /// Works out how much honey is still needed: the smaller of the honey target's numReq and the
    /// grid's maxHoneyNum. Each honey jar on the board subtracts 9 and each honey addition
    /// subtracts 1, and the scan stops once the need is covered. Example: numReq 20 and maxHoneyNum
    /// 15 give 15; two jars bring it to -3, so the scan stops. Cells marked honeyJarTarget are
    /// grouped by element type on the way.
    /// </summary>
    private bool HoneyJarCreate()
    {
        if (_grid.maxHoneyNum <= 0)
        {
            return false;
        }

        TargetModel target = _level.GetTargetModelByItem(ItemType.Addition, (int)AdditionType.Honey, ElementColor.None);
        if (target == null || target.isComplete)
        {
            return false;
        }

        int needHoneyNum = System.Math.Min(target.numReq, _grid.maxHoneyNum);

        Dictionary<ElementType, List<CellModel>> normalTargets = new Dictionary<ElementType, List<CellModel>>();
        for (int row = grid.activeRange.minRow; row <= grid.activeRange.maxRow; row++)
        {
            for (int col = grid.activeRange.minCol; col <= grid.activeRange.maxCol; col++)
            {
                CellModel cell = grid.GetActiveCellAt(row, col);
                if (cell != null)
                {
                    if (cell.enable)
                    {

                        if (cell.element != null && cell.element.isHoneyJar)
                        {
                            needHoneyNum -= 9;
                        }
                        else if (cell.honeyJarTarget)
                        {
                            List<CellModel> cells = null;
                            if (!normalTargets.ContainsKey(cell.element.type))
                            {
                                cells = new List<CellModel>();
                                normalTargets.Add(cell.element.type, cells);
                            }
                            else
                            {
                                cells = normalTargets[cell.element.type];
                            }
                            cells.Add(cell);
                        }

                        if (cell.addition != null && cell.addition.IsHoney)
                        {
                            needHoneyNum--;
                        }

                        if (needHoneyNum <= 0)
                        {
                            return false;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Runs the fly-mob turn. One scan counts live mobs, heals damaged ones every second round,
    /// collects full-health mobs as standbys, and groups target cells by colour and type. Free
    /// slots are then filled from the reserve, and every standby also tries to act.
    /// </summary>
    private bool FlyMobsAction()
    {
        Dictionary<ElementColor, Dictionary<ElementType, List<CellModel>>> flyMobTargets =
        new Dictionary<ElementColor, Dictionary<ElementType, List<CellModel>>>();
        List<CellModel> standbys = new List<CellModel>();
        int flyMobsNum = 0;
        for (int row = grid.activeRange.minRow; row <= grid.activeRange.maxRow; row++)
        {
            for (int col = grid.activeRange.minCol; col <= grid.activeRange.maxCol; col++)
            {
                CellModel cell = grid.GetActiveCellAt(row, col);
                if (cell != null)
                {
                    if (cell.enable)
                    {
                        if (cell.element != null && cell.element.isFlyMob)
                        {
                            if (cell.element.hp > 0)
                            {
                                // flyMobsNum starts at zero, goes down by one per live mob here,
                                // and later gains maxActiveFlyMobNum, giving the free slots. For
                                // example, a maximum of 3 with 2 live mobs leaves 1 slot.
                                flyMobsNum--;
                                if (cell.element.hp < cell.element.maxHp)
                                {
                                    // Healing alternates: the first round only sets recoverHp, and
                                    // the next round restores one hp with the stun animation and
                                    // clears the flag.
                                    if (cell.element.recoverHp)
                                    {
                                        cell.element.hp++;
                                        cell.element.recoverHp = false;
                                        Element v_element = LevelController.Current.currGridView.GetElement(cell.element);
                                        v_element.ShowAnim("stun_B", false, 0f, true);

                                        SoundManager.Instance.MonsterRevive();
                                    }
                                    else
                                    {
                                        cell.element.recoverHp = true;
                                    }
                                }
                                else
                                {
                                    standbys.Add(cell);
                                }
                            }
                        }
                        else if (cell.flyMobTarget)
                        {
                            Dictionary<ElementType, List<CellModel>> typeDic = null;
                            List<CellModel> list = null;
                            if (!flyMobTargets.ContainsKey(cell.element.color))
                            {
                                typeDic = new Dictionary<ElementType, List<CellModel>>();
                                flyMobTargets.Add(cell.element.color, typeDic);
                            }
                            else
                            {
                                typeDic = flyMobTargets[cell.element.color];
                            }
                            if (!typeDic.ContainsKey(cell.element.type))
                            {
                                list = new List<CellModel>();
                                typeDic.Add(cell.element.type, list);
                            }
                            else
                            {
                                list = typeDic[cell.element.type];
                            }
                            list.Add(cell);
                        }
                    }
                }
            }
        }
        flyMobsNum += _grid.maxActiveFlyMobNum;

        // With no standby mob on the board, there is nothing to do when no slot is free or the
        // reserve is empty.
        if (standbys.Count == 0)
        {
            if (flyMobsNum <= 0 || _alternateFlyMobs.Count == 0)
            {
                return false;
            }
        }

        bool hasFlyMobAction = false;

        foreach (var color in flyMobTargets)
        {
            var type = color.Value;
            foreach (var t in type.Values)
            {
                // Shuffling each target list makes TryFlyMobAction's pick of index 0 random.
                t.RandomShuffle();
            }
        }

        if (UnityEngine.Random.value < 0.5f)
        {
            _alternateFlyMobs.RandomShuffle();
        }
        // Walks the reserve backwards, so RemoveAt on a mob that acted does not skip the next one.
        // Each mob that acts uses up one free slot.
        for (int i = _alternateFlyMobs.Count - 1; i >= 0; i--)
        {
            if (flyMobsNum <= 0)
            {
                break;
            }
            if (TryFlyMobAction(_alternateFlyMobs[i], flyMobTargets, null))
            {
                hasFlyMobAction = true;
                flyMobsNum--;
                _alternateFlyMobs.RemoveAt(i);
            }
        }

        for (int i = 0; i < standbys.Count; i++)
        {
            // TryFlyMobAction is called first, so every standby tries to act even after an earlier
            // one succeeded.
            hasFlyMobAction = TryFlyMobAction(standbys[i].element, flyMobTargets, standbys[i]) || hasFlyMobAction;
        }

        return hasFlyMobAction;
    }

    /// <summary>
    /// Marks the cuckoo check done for this round. A clock at hp 1 is flagged one round and reset
    /// on the next. All resets go into one ResetCuckooClockCmd, and true is returned only when some
    /// clock was reset.
    /// </summary>
    private bool TryTriggerCuckooClockCountDown()
    {
        _roundInfo.isCuckooClockCountDown = true;

        CellModel[] cells = GetActiveCells(_grid, VerifyValidCuckoo, false);
        if (cells !=null)
        {
            List<CellModel> resets = new List<CellModel>();
            foreach (var item in cells)
            {
                if (item.element.recoverHp)
                {
                    item.element.recoverHp = false;
                    resets.Add(item);
                    continue;
                }

                if (item.element.hp == 1)
                {
                    item.element.recoverHp = true;
                    Debug.Log("aaa:" + item.pos + " cd:" + item.element.triggerCD);
                }

            }
            if (resets.Count > 0)
            {
                _commander.AddCommand(new ResetCuckooClockCmd(resets), 0, false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Cell filter for GetActiveCells: matches cuckoo clocks with at least 1 hp.
    /// </summary>
    private bool VerifyValidCuckoo(CellModel cell)
    {
        if (cell.HasElement() && cell.element.type == ElementType.CuckooClock && cell.element.hp >= 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds value to every active clock and starts a round through isStable. Marking the clock
    /// check done keeps the round-end countdown from also running this round.
    /// </summary>
    public bool TryTriggerClockCountUp(int value)
    {
        _roundInfo.isClockChecked = true;

        // 增加倒计时
        CellModel[] cells = GetActiveCells(_grid, ElementType.Clock);
        if (cells != null)
        {
            _commander.AddCommand(new CountUpClockCmd(cells, value), 0, false);
            isStable = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts every active clock not held by a chain down by one.
    /// </summary>
    public bool TryTriggerClockCountDown()
    {
        int value = -1;
        _roundInfo.isClockChecked = true;

        // 减少倒计时
        CellModel[] cells = GetActiveCells(_grid, VerifyCountDownClocks);
        if (cells != null)
        {
            _commander.AddCommand(new CountDownClockCmd(cells, value), 0, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cell filter for GetActiveCells: matches clocks not held by a Chain obstacle.
    /// </summary>
    private bool VerifyCountDownClocks(CellModel cell)
    {
        if (cell.HasObstacle() && cell.obstacle.type == ObstacleType.Chain)
        {
            return false;
        }
        return cell.HasElement() && cell.element.type == ElementType.Clock;
    }


    /// <summary>
    /// Spreads cotton candy by one cell per round. It grows from existing cotton, or from creators
    /// only when no cotton exists. Candidate cells are side neighbours that are available, hold an
    /// element, have no obstacle, border or conveyor in the way, and hold a jelly or bomb.
    /// </summary>
    private bool SprawlCottonCandy()
    {
        bool fromCreator = false;
        CellModel[] cells = GetActiveCells(_grid, ElementType.CottonCandy);
        if (cells == null)
        {
            fromCreator = true;
            cells = GetActiveCells(_grid, ElementType.CottonCandyCreator);
        }
        if (cells == null)
        {
            return false;
        }
        List<CellModel> targets = new List<CellModel>();

        for (int i = 0; i < cells.Length; ++i)
        {
            CellModel cotton = cells[i];
            for (int d = 0; d < SIDE_DIRECTIONS.Length; d++)
            {
                Vector2 dir = SIDE_DIRECTIONS[d];
                GridPosition newPos = new GridPosition(cotton.row + (int)dir.y, cotton.col + (int)dir.x);
                CellModel cell = LevelController.Current.level.currentGrid.GetActiveCellAt(newPos.row, newPos.col);
                if (cell != null && cell.available)
                {
                    if (cell.element == null)
                    {
                      continue;
                    }
                    if (cell.HasObstacle())
                    {
                        continue;
                    }
                    if (!_grid.IsBorderBlock(cotton, cell))
                    {
                        if (cell.HasConveyor())
                        {
                            continue;//无法变色
                        }
                        if (cell.element.isJelly || cell.element.isBomb)
                        {

                            if (false == targets.Contains(cell))
                            {
                                targets.Add(cell);
                            }
                        }
                    }
                }
            }
        }

        if (targets.Count == 0)
        {
            return false;
        }

        // The shuffle randomises the order before the sort, so the pick among jellies, or among
        // bombs, is random. The sort then puts every jelly ahead of every bomb, so a bomb is
        // chosen only when no jelly qualifies.
        targets.ShuffleList<CellModel>();

        targets.Sort(delegate (CellModel x, CellModel y)
        {
            if (x.element.isBomb && y.element.isJelly)
            {
                return 1;
            }
            if (x.element.isJelly && y.element.isBomb)
            {
                return -1;
            }
            return 0;
        }
        );
        if (fromCreator)
        {
            _commander.AddCommand(new SprawlCottonFromCreatorCmd(targets[0]), 0, false);

        }
        else
        {
            _commander.AddCommand(new SprawlCottonCmd(targets[0]), 0, false);
        }

        return true;
    }

    /// <summary>
    /// Queues an effect on each rug cell whose element can be dyed and has no obstacle. The sound
    /// plays and true is returned whenever any rug cell exists, even when no cell qualifies.
    /// </summary>
    private bool DyeRugsTakeEffect()
    {
        CellModel[] cells = GetActiveCells(_grid, CellModel.VerifyHasDyeRug);
        if (cells == null) return false;
        for (int i = 0; i < cells.Length; i++)
        {
            if (cells[i].element != null && cells[i].element.CanDyeing() && !cells[i].HasObstacle())
            {
                _commander.AddCommand(new DyeRugTakeEffectCmd(cells[i]), 0, false);
            }
        }
        SoundManager.Instance.DyeRugTakeEffect();

        return true;
    }

    /// <summary>
    /// A belt runs only when it is active and none of its cells blocks it. All running belts move
    /// together in one command after the conveyor start delay.
    /// </summary>
    private bool ConveyorsRun()
    {
        if (_grid.conveyorBelts == null)
        {
            return false;
        }

        List<ConveyorBelt> needRunConveyorBelts = new List<ConveyorBelt>();
        for (int i = 0; i < _grid.conveyorBelts.Count; i++)
        {
            ConveyorBelt conveyor = _grid.conveyorBelts[i];

            if (!conveyor.isActive)
            {
                continue;
            }
            bool needRun = true;

            for (int j = 0; j < conveyor.conveyorCells.Count; j++)
            {
                if (conveyor.conveyorCells[j].isBlockConveyor)
                {
                    needRun = false;
                    break;
                }
            }
            if (!needRun) continue;

            needRunConveyorBelts.Add(conveyor);
        }

        if(needRunConveyorBelts.Count > 0)
        {
            _commander.AddCommand(new ConveyorMoveCmd(needRunConveyorBelts), ConveyorMoveCmd.CONVEYOR_MOVE_START_DELAY, false);
            return true;
        }
        return false;
    }

    //等待顾客满意动画结束
    IEnumerator WaitThenCheers()
    {
        // The pre-decrement caps the wait at 999 frames, even if some customer animation never
        // finishes.
        int waitCount = 1000;
        for (;
            LevelController.Current.HasAnyCusotmerNotFinishSatisfiedAnim() && --waitCount > 0;
            )
        {
            yield return null;
        }
    }

    /// <summary>
    /// End-of-level sequence. After one frame it lists the bombs and fish in the active range with
    /// colour bombs first, shows the cash reward, and turns up to `moves` cells into bombs. It then
    /// spends each remaining move with a coroutine and fires the listed bombs after the
    /// conversions.
    /// </summary>
    public IEnumerator ShowGrandFinalBoom()
    {
        yield return null; //隔一帧

        List<ElementModel> existBombList = new List<ElementModel>();

        // 获取当前所有炸弹列表
        List<List<CellModel>> totalList = LevelController.Current.level.currentGrid.cells;
        for (int i = 0; i < totalList.Count; ++i)
        {
            List<CellModel> row = totalList[i];
            for (int j = 0; j < row.Count; ++j)
            {
                CellModel model = row[j];
                bool isInActiveRange = LevelController.Current.level.currentGrid.IsActiveCell(i, j);
                if (isInActiveRange && model != null && model.HasElement())
                {
                    if (model.element.isBomb || model.element.isFish)
                    {
                        existBombList.Add(model.element);
                    }
                }
            }
        }

        // 优先爆破彩球
        existBombList.Sort(delegate (ElementModel x, ElementModel y)
        {
            bool ifxSpoon = x.subType == (int)BombType.Color;
            bool ifySpoon = y.subType == (int)BombType.Color;
            if (ifxSpoon && !ifySpoon)
            {
                return -1;
            }
            if (!ifxSpoon && ifySpoon)
            {
                return 1;
            }
            return 0;
        }
        );

        LevelTopBar.Current.ShowCashReward(LevelSetConfig.Current.PassLevelReward);

        float intervalTime = 0.2f;
        float flyTime = 0.2f;

        //先找出可以变成炸弹的格子
        List<CellModel> triggerList = LevelController.Current.GetAvailableJammingTimeCells();
        int restMoves = LevelController.Current.level.moves;
        int changeNum = Mathf.Min(restMoves, triggerList.Count); //实际变成的炸弹数; 如果剩余步数大于目标数，取目标数

        float lastElementJammingTime = 0;
        float maxInterval = 0.7f;
        float minInterval = 0.1f;
        float intervalStep = 0.15f;

        for (int i = 0; i < changeNum; i++)
        {
            // The first five converted cells become square bombs and the rest horizontal bombs,
            // each keeping the colour of the jelly it replaces.
            BombType bombType = i < 5 ? BombType.Square : BombType.Horizontal;
            CellModel triggerCell = triggerList[i];
            ElementModel element = triggerCell.element;

            ElementModel oldElement = triggerCell.element;

            //生成新element
            ElementModel bombElement = ElementModel.CreateBomb(bombType, element.color);
            existBombList.Add(bombElement);

            //播放炸弹变色弹出cmd
            float waitTime = i > 0 ? Mathf.Max(minInterval, maxInterval - i * intervalStep) : 0;
            float triggerTime = lastElementJammingTime + waitTime;

            _commander.AddCommand(new JammingTimeCmd(oldElement, bombElement, 2 * intervalTime, false, JammingTimeCmd.Source.JammingTime), triggerTime - 0.3f, false);

            lastElementJammingTime = triggerTime;
        }

        float lastDelay = 0;
        // Uses the same schedule, so one move is removed per step, 0.2 s after that step's trigger
        // time.
        for (int i = 0; i < restMoves; i++)
        {
            float waitTime = i > 0 ? Mathf.Max(minInterval, maxInterval - i * intervalStep) : 0;
            float triggerTime = lastDelay + waitTime;
            StartCoroutine(ReduceMoveAndAddScore(triggerTime + flyTime));

            lastDelay = triggerTime;
        }

        // Bombs start firing 0.6 s after the last conversion's trigger time.
        float jamTimeDelay = lastElementJammingTime + 3 * intervalTime;
        // Orders the _existBombs field by configured bomb reward, highest first.
        _existBombs.Sort(delegate (ElementModel a, ElementModel b)
        {
            int scoreA = LevelSetConfig.Current.GetBombReward(a.subType);
            int scoreB = LevelSetConfig.Current.GetBombReward(b.subType);
            // 得分高的先爆炸
            if (scoreA < scoreB)
            {
                return 1;
            }
            else if (scoreA > scoreB)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        );

        TriggerJammingBomb(jamTimeDelay, existBombList);
    }

    public void ReplaceElementWithEffect(ElementModel rawElement, ElementModel newElement, float animTime, float delayStart)
    {
        _commander.AddCommand(new JammingTimeCmd(rawElement, newElement, animTime, true, JammingTimeCmd.Source.Undefined), delayStart, false);
    }

    /// <summary>
    /// One command fires the given bombs 0.3 s apart after startDelay, and clearing isStable starts
    /// a round if none is running.
    /// </summary>
    public void TriggerJammingBomb(float startDelay, List<ElementModel> elementBombList)
    {
        float bombTriggerInterval = 0.3f;

        _commander.AddCommand(new TriggerBombCmd(elementBombList, bombTriggerInterval), startDelay, false);
        isStable = false;
    }

    /// <summary>
    /// Refills _existBombs with every bomb and fish in the active range, highest configured reward
    /// first, and reports whether any exist. TriggerBomb reads this list.
    /// </summary>
    public bool FindExistBombs()
    {
        _existBombs.Clear();
        GridModel grid = _grid;
        GridRange range = grid.activeRange;
        int minRow = range.minRow;
        int minCol = range.minCol;
        int maxRow = range.maxRow;
        int maxCol = range.maxCol;
        for (int i = minRow; i <= maxRow; ++i)
        {
            for (int j = minCol; j <= maxCol; ++j)
            {
                CellModel cell = grid.GetActiveCellAt(i, j);
                if (cell == null || !cell.HasElement())
                {
                    continue;
                }
                if (cell.element.isBomb || cell.element.isFish)
                {
                    _existBombs.Add(cell.element);
                }
            }
        }

        _existBombs.Sort(delegate (ElementModel a, ElementModel b)
        {
            int scoreA = LevelSetConfig.Current.GetBombReward(a.subType);
            int scoreB = LevelSetConfig.Current.GetBombReward(b.subType);
            // 得分高的先爆炸
            if (scoreA < scoreB)
            {
                return 1;
            }
            else if (scoreA > scoreB)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        );
        return _existBombs.Count > 0;
    }

    public void TriggerBomb()
    {
        TriggerJammingBomb(0.7f, _existBombs);
    }

    /// <summary>
    /// Removes one move after delay. AddScore ignores a score of 0, so only the move count changes.
    /// </summary>
    IEnumerator ReduceMoveAndAddScore(float delay)
    {
        int curScore = 0;

        yield return new WaitForSeconds(delay);

        AddScore(curScore);
        LevelController.Current.level.moves = LevelController.Current.level.moves - 1;
    }

    /// <summary>
    /// Queues the prop: the spoon has its own command and other props use UsePropsCmd. It then
    /// starts a round, logs the use and hides the selection highlight. It always returns true.
    /// </summary>
    public bool UseProps(PropsType propType, CellModel curModel)
    {
        _roundInfo.isUsedPropThisRound = true;

        if (propType == PropsType.Spoon)
        {
            _commander.AddCommand(new UseSpoonCmd(curModel), 0, false);
        }
        else
        {
            _commander.AddCommand(new UsePropsCmd(curModel, propType), 0, false);
        }
        isStable = false;

        LevelController.Current.levelLog.AddPropUsed(propType, 1);
        LevelController.Current.HideSelectAnim();

        return true;
    }

    /// <summary>
    /// Dispatches a prop effect at a cell after delay. Spoon queues nothing here, and types without
    /// a case are ignored.
    /// </summary>
    public void TriggerProp(CellModel cell, PropsType curProp, System.Action onComplete, float delay)
    {
        switch (curProp)
        {
            case PropsType.Spoon:
                break;
            case PropsType.ColorBomb:
                TriggerColorProp(cell, onComplete, delay);
                break;
            case PropsType.Cross:
                TriggerCrossProp(cell, onComplete, delay);
                break;
        }
    }

    /// <summary>
    /// A colour-bomb prop clears by colour with ElementColor.None; the true flag marks it as coming
    /// from a prop instead of a swap.
    /// </summary>
    private void TriggerColorProp(CellModel cell, System.Action Done, float delay)
    {
        _commander.AddCommand(new ElimColorCmd(cell.row, cell.col, ElementColor.None, true, null), delay, false);
    }

    private void TriggerCrossProp(CellModel cell, System.Action Done, float delay)
    {
        _commander.AddCommand(new ElimStripedCmd(cell.row, cell.col, BombType.Cross, ElementColor.None), delay, false);
    }

    public void TriggerBarExplode(CellModel cell, BombType type, CellModel jamSource = null)
    {
        _commander.AddCommand(new ElimStripedCmd(cell.row, cell.col, type, ElementColor.None, jamSource), 0, false);
    }

    /// <summary>
    /// power is passed to the square command; cross bombs and Cross_Normal swaps use 2, plain
    /// square bombs use 1.
    /// </summary>
    public void TriggerSquareExplode(CellModel cell, int power = 1, CellModel jamSource = null)
    {
        var element = cell.element;
        _commander.AddCommand(new ElimSquareNoColorCmd(element, power), 0, false);
    }

    public void TriggerSquareExplodeMagicMirror(MatchInfo info)
    {
        _commander.AddCommand(new ElimSquareMagicMirrorCmd(info), 0, false);
    }

    public void TriggerCrossExplodeMagicMirror(MatchInfo info)
    {
        _commander.AddCommand(new ElimSquareStripedCmd(info.complexFixedCell.row, info.complexFixedCell.col), 0, false);
    }

    public void DoUseSpoon(CellModel cell)
    {
    }

    /// <summary>
    /// Drives one frame of a running round. The steps run in order: advance commands, take exits,
    /// refill, settle landings, update mice. Only once no command is pending does the engine look
    /// for cascades, board tasks, combos, camera moves and round-end tasks. Any of these that
    /// queues work returns early, and the next frame repeats until nothing more happens and the
    /// round ends.
    /// </summary>
    void Update()
    {
        if (!isRoundRunning)
        {
            return;
        }

        _commander.Update(Time.deltaTime);

        HandleThingsForExits();

        NewMoveElements();

        HandleMoveDoneElements();

        UpdateBeforeTemporaryStable();

        if (!_commander.isEmpty)
        {
            return;
        }

        // The checker's hit bookkeeping is refreshed before the cascade check, so one cascade's
        // hits do not count as repeats in the next.
        _elimChecker.Refresh();

        bool labeled = CheckCollapseable(_grid);

		// StartSecondBombCmds sits on the left of ||, so it is always called, even when a cascade
		// was already found.
		labeled = _commander.StartSecondBombCmds() || labeled;

		// 炸弹链生成命令不执行完成，则不结束引擎
        if (labeled)
        {
            // Falling speed follows the number of cascades so far in the round.
            LevelController.Current.UpdateElementMoveSpeedInfo(_roundInfo.collapseTimes);
            return;
        }

        // isGameOver is true while the level is not complete. Board tasks and round-end tasks only
        // run in that case.
        bool isGameOver = !_level.isComplete;

        if (isGameOver && CheckStableStateBasedTasks())
        {
            return;
        }

        if (LevelController.Current.PlayStep == LevelPlayStep.Playing)
        {
            // The combo animation's length is passed on, so a camera move starts only after the
            // wave finishes.
            float waveDelay = ShowCombo();
            if (TriggerCameraTrack(waveDelay))
            {
                return;
            }
        }

        // A camera move this round skips the round-end tasks entirely. A prop-only round runs a
        // reduced task list.
        if (isGameOver && !_roundInfo.isCameraMoved)
        {
            if (_roundInfo.isSwapDoneThisRound)
            {
                if (CheckRoundEndTasks())
                {
                    return;
                }
            }
            else if (_roundInfo.isUsedPropThisRound)
            {
                if (CheckRoundEndTasksUseProp())
                {
                    return;
                }
            }
        }


        // Light-road checks and grid tracking run only on the transition to stable. Setting
        // isStable then calls Stop, which ends the round.
        if (!isStable)
        {
            currGridView.CheckLightRoadLinked();
            GamePlayTracker.Instance.TrackGridState(_grid, _level);
        }
        isStable = true;

        ModelBinder.OnPropChanged("OnGridStable");
    }

    /// <summary>
    /// An exit cell hands its element to ExitElement only when the element is resting there and is
    /// exitable.
    /// </summary>
    private void HandleThingsForExits()
    {
        List<CellModel> exits = _grid.exits;
        for (int i = 0; i < exits.Count; i++)
        {
            CellModel exitCell = exits[i];
            if (exitCell.HasStableElement())
            {
                if (exitCell.element.isExitable)
                {
                    ExitElement(exitCell.element);
                }
            }
        }
    }

    void UpdateEleVisibility()
    {
        LevelController.Current.currGridView.RereshAllCells();
    }

    /// <summary>
    /// Settles elements that finished moving. Elements held back last frame land now if they are
    /// still stopped and alive. From this frame's set, any stopped element sitting in a prev cell
    /// of a still-moving element is held for one more frame, following the prev chain while it
    /// holds stopped elements. The rest land immediately. Dead elements are ignored.
    /// </summary>
    private void HandleMoveDoneElements()
    {
        if (_lastFrameMoveDoneElements.Count > 0)
        {
            foreach (var item in _lastFrameMoveDoneElements)
            {
                ElementModel element = item.Key;

                if (element.isMoving == false && !element.isDead)
                {
                    EndElementMove(element, item.Value);
                }
            }
            _lastFrameMoveDoneElements.Clear();
        }

        if (_moveDoneElements.Count > 0)
        {
            List<ElementModel> movingList = new List<ElementModel>();
            HashSet<ElementModel> done = new HashSet<ElementModel>();
            foreach (var item in _moveDoneElements)
            {
                ElementModel element = item.Key;
                if (!element.isDead)
                {
                    if (element.isMoving)
                    {
                        movingList.Add(element);
                    }
                    else
                    {
                        done.Add(element);
                    }
                }
            }

            //后一个还在动，那前面的可以马上停下
            for (int i = 0; i < movingList.Count; ++i)
            {
                ElementModel element = movingList[i];
                CellModel prev = _grid.GetCellAt(element.position).prev;
                while (prev != null && prev.element != null && done.Contains(prev.element))
                {
                    done.Remove(prev.element);
                    _lastFrameMoveDoneElements.Add(prev.element, _moveDoneElements[prev.element]);
                    prev = prev.prev;
                }
            }

            foreach (var ele in done)
            {
                EndElementMove(ele, _moveDoneElements[ele]);
            }

            _moveDoneElements.Clear();
        }
    }

    /// <summary>
    /// Clears the element's move info and, when its view allows it, plays the landing animation
    /// toward endDirection. The hit sound plays once per soundFlag, which is then cleared.
    /// </summary>
    private void EndElementMove(ElementModel elem, Vector2 endDirection)
    {
        elem.moveInfo.Reset();
        Element elemView = currGridView.GetElement(elem);
        if (elemView != null && elemView.CanShowFallingOrDroppedAnim())
        {
            elemView.ShowDroppedAnim(endDirection);
            if (elem.soundFlag)
            {
                SoundManager.Instance.MoveHit();
                elem.soundFlag = false;
            }
        }
    }

    /// <summary>
    /// Applies the pending water offset, clamped to the camera viewport's rows, and always resets
    /// the offset. Example: level 5, offset -3 and viewport start row 4 give 4. The grid's water
    /// state is updated only when the level actually changes.
    /// </summary>
    private bool UpdateWaterLevel()
    {
        WaterModel water = _grid.water;
        int offset = water.WaterOffset;
        if (offset != 0)
        {
            int oldLevel = water.CurrentWaterLevel;
            int newLevel = oldLevel;
            newLevel += offset;
            if (newLevel < GridCamera.current.viewport.start.row)
            {
                newLevel = GridCamera.current.viewport.start.row;
            }
            else if (newLevel > GridCamera.current.viewport.end.row)
            {
                newLevel = GridCamera.current.viewport.end.row;
            }

            water.ResetWaterOffset(0);

            if (newLevel != oldLevel)
            {
                water.SetWaterLevel(newLevel);
                LevelController.Current.level.currentGrid.UpdateWaterLevel();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks backwards so RemoveAt keeps the remaining indices valid. A bubble is popped when it
    /// can break, or when it has no prev cell inside the active range to move into. The cells left
    /// in the list are the bubbles that can still move.
    /// </summary>
    private void BreakBubbles(List<CellModel> cells)
    {
        for (int i = cells.Count - 1; i >= 0; --i)
        {
            CellModel cell = cells[i];
            if (cell.CanBreakBubble() || cell.prev == null || !grid.activeRange.Contains(cell.prev.row, cell.prev.col))
            {
                ObstacleDisappear(cell);
                cells.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Ready lawnmowers, jam jars, popcorn buckets, bubble nozzles and the toy train are tried in
    /// that order, and the first that queues work ends the check. These tasks have no per-round
    /// flag, so they are checked again every time the commander empties.
    /// </summary>
    private bool CheckStableStateBasedTasks()
    {
        if (LawnmowersToRun())
        {
            return true;
        }

        if (TriggerJamJars())
        {
            return true;
        }

        if (TriggerPopcorns())
        {
            return true;
        }

        if (TriggerBubbleNozzles())
        {
            return true;
        }

        if (TryRollToyTrain())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the largest tier reached by either counter: big at 8 matches or 24 jelly eliminations,
    /// middle at 6 or 18, small at 4 or 12. For example, 5 matches and 19 eliminations give middle.
    /// No animation plays during a tutorial, and the counters are reset in every case.
    /// </summary>
    private float ShowCombo()
    {
        float waveDelay = 0;
        if (!LevelController.Current.inTutor)
        {
            if (_comboMatchCount >= 8 || _comboElimCount >= 24)
            {
                waveDelay = LevelController.Current.ShowCombAnim("big");
            }
            else if (_comboMatchCount >= 6 || _comboElimCount >= 18)
            {
                waveDelay = LevelController.Current.ShowCombAnim("middle");
            }
            else if (_comboMatchCount >= 4 || _comboElimCount >= 12)
            {
                waveDelay = LevelController.Current.ShowCombAnim("small");
            }

            if (!string.IsNullOrEmpty(CheatPanel.comboAnim))
            {
                waveDelay = LevelController.Current.ShowCombAnim(CheatPanel.comboAnim);
            }
        }
        ResetComboInfo();
        return waveDelay;
    }

    private void ResetComboInfo()
    {
        _comboMatchCount = 0;
        _comboElimCount = 0;
    }

    /// <summary>
    /// Moves the camera to the next segment, if any, no sooner than 1 s after the combo wave. When
    /// the level keeps bombs between boards, the special-piece transfer is queued with the same
    /// delay. Setting isCameraMoved skips this round's end tasks.
    /// </summary>
    private bool TriggerCameraTrack(float delay)
    {
        var setting = _level.currentGrid.cameraInfo.GetNextSegment(_level.currentGrid);
        if (setting == null)
        {
            return false;
        }

        round.isCameraMoved = true;

        //  波浪播放完再移动相机
        delay = Mathf.Max(delay, 1f);

        var cmd = new CameraMoveCmd(new GridCameraPointConfig[] { setting });

        _commander.AddCommand(cmd, delay, false);


        if (_level.keepBombsToNextBoard)
        {
            var transferCommand = new TransferSpeicalPiecesCmd(_level.currentGrid.cameraInfo.curCameraTarget,
                _grid, _unmatcher);

            _commander.AddCommand(transferCommand, delay, false);
        }

        return true;
    }

    /// <summary>
    /// After a prop-only round, the next telephone rings only when the current one has died. The
    /// ring flag is set first, so this is tried once per round.
    /// </summary>
    private bool CheckRoundEndTasksUseProp()
    {
        if (!_roundInfo.isTelephoneRinged)
        {
            _roundInfo.isTelephoneRinged = true;

            LinkedListNode<ElementModel> cur = LevelController.Current.currGridView.model.telephoneCurrent;
            if (cur != null && cur.Value.isDead)
            {
                if (TryRingNextTelephone())
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Runs each round-end task at most once per round: the flag is set before the task runs. A
    /// task that queues work returns true, so Update waits for those commands and then continues
    /// from the next unflagged task. The order here is the order the player sees the effects.
    /// </summary>
    private bool CheckRoundEndTasks()
    {
        if (!_roundInfo.isClimberMoved)
        {
            _roundInfo.isClimberMoved = true;

            var climbers = GetClimberCells(_grid);

            if (climbers.Count > 0)
            {
                MoveClimbers(climbers);
                return true;
            }
        }

        if (!_roundInfo.isConveyorMoved)
        {
            _roundInfo.isConveyorMoved = true;
            if (ConveyorsRun())
            {
                return true;
            }
        }

        if (!_roundInfo.isDyeRugsTakEffect)
        {
            _roundInfo.isDyeRugsTakEffect = true;
            if (DyeRugsTakeEffect())
            {
                return true;
            }
        }

        if (!_roundInfo.isAlternaterChanged)
        {
            _roundInfo.isAlternaterChanged = true;
            if (ChangeAlternater())
            {
                return true;
            }
        }

        // 小蘑菇成长
        if (!_roundInfo.isLittleMushroomGrowuped)
        {
            _roundInfo.isLittleMushroomGrowuped = true;

            if (LittleMushroomGrowUp())
            {
                return true;
            }
        }
        
        if (!_roundInfo.isBubbleMoved)
        {
            _roundInfo.isBubbleMoved = true;
            var bubbleCells = GetBubbleWrappedCells(_grid);
            BreakBubbles(bubbleCells);

            if (bubbleCells.Count > 0)
            {
                MoveBubbles(bubbleCells);
                return true;
            }
        }

        //蜂蜜瓶子
        if (!_roundInfo.isHoneyJarCreate)
        {
            _roundInfo.isHoneyJarCreate = true;
            if (HoneyJarCreate())
            {
                return true;
            }
        }

        if (!_roundInfo.isFlyMobActioned)
        {
            _roundInfo.isFlyMobActioned = true;
            if (FlyMobsAction())
            {
                return true;
            }
        }

        // Cotton does not spread in a round where any cotton candy was eliminated.
        if (!_roundInfo.isCottonSprawled && !_roundInfo.isCottonEliminated)
        {
            _roundInfo.isCottonSprawled = true;
            if (SprawlCottonCandy())
            {
                return true;
            }
        }

        // 倒计时-1
        if (!_roundInfo.isClockChecked)
        {
            // TryTriggerClockCountDown sets no flag itself; isClockChecked is set by
            // TryTriggerClockCountUp. The cuckoo countdown sets its own flag.
            if (TryTriggerClockCountDown())
            {
                return true;
            }
        }

        // 布谷鸟倒计时
        if (!_roundInfo.isCuckooClockCountDown)
        {
            if (TryTriggerCuckooClockCountDown())
            {
                return true;
            }
        }


        if (!_roundInfo.isTelephoneRinged)
        {
            _roundInfo.isTelephoneRinged = true;

            if (TryRingNextTelephone())
            {
                return true;
            }
        }

        if (!_roundInfo.isCurtainSwitched)
        {
            _roundInfo.isCurtainSwitched = true;

            if (TrySwitchCurtains())
            {
                return true;
            }
        }

        // The flag is set only when the grid has entries in climbers, so grids without them check
        // this each time.
        if (!_roundInfo.isClimberGenerated)
        {
            if (_grid.climbers.Count > 0)
            {
                _roundInfo.isClimberGenerated = true;
                //创建会向上爬的小朋友: 不超过场上小朋友数量加1; 不超过可爬动根数
                CellModel[] climbers = GetActiveCells(_grid, ElementType.Climber);
                int climberNum = climbers == null ? 0 : climbers.Length;
                // Example: 4 entries in _grid.climbers with 1 climber on the board allow 3. A
                // remaining climber target of 2, minus that 1, allows 1. Five eligible jelly cells
                // leave the limit at 1, so one random jelly becomes a climber of its own colour.
                int newClimberMax = _grid.climbers.Count - climberNum;
                int remainMax = _level.GetRemainTargetClimberNum() - climberNum;
                newClimberMax = Mathf.Min(newClimberMax, remainMax);

                List<CellModel> allClimbers = new List<CellModel>();
                for (int i = 0; i < _grid.climbers.Count; ++i)
                {
                    CellModel mode = _grid.climbers[i];
                    if (mode.HasElement() && mode.element.IsJellyOrMarkedJelly && mode.moveable && mode.element.color != ElementColor.MagicMirror)
                    {
                        allClimbers.Add(mode);
                    }
                }
                newClimberMax = Mathf.Min(newClimberMax, allClimbers.Count);
                if (newClimberMax > 0)
                {
                    allClimbers.RandomShuffle();
                    for (int i = 0; i < newClimberMax; ++i)
                    {
                        CellModel cell = allClimbers[i];
                        ElementModel climber = new ElementModel(ElementType.Climber, 0, cell.element.color, 1, 1, 1, ElementColor.None, 0, 0, QuabeRex.Utils.Direction.None);
                        float effectTime = 0.2f;
                        _commander.AddCommand(new JammingTimeCmd(cell.element, climber, effectTime, false, JammingTimeCmd.Source.Undefined), 0, false);
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Rings only when more than one telephone is in the sorted list.
    /// </summary>
    private bool TryRingNextTelephone()
    {
        int num = LevelController.Current.currGridView.model.telephoneSorted.Count;
        if (num > 1)
        {
            _commander.AddCommand(new RingNextTelephoneCmd(), 0, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Switches all curtains of the current grid view in one command, if any exist.
    /// </summary>
    private bool TrySwitchCurtains()
    {
        if (LevelController.Current.currGridView.curtains == null || LevelController.Current.currGridView.curtains.Count == 0)
        {
            return false;
        }

        _commander.AddCommand(new CurtainSwitchCmd(LevelController.Current.currGridView.curtains), 0, false);
        return true;
    }

    /// <summary>
    /// Rolls the train only while it is active and holds at least one ticket.
    /// </summary>
    private bool TryRollToyTrain()
    {
        if (!LevelController.Current.currGridView.model.trainModel.IsActive())
        {
            return false;
        }

        if (LevelController.Current.currGridView.model.trainModel.ticketCount <= 0)
        {
            return false;
        }

        _commander.AddCommand(new TrainRollingCmd(), 0, false);
        return true;
    }

    /// <summary>
    /// Finds an element to slide sideways into an empty cell. Starting at the waiting cell and
    /// moving along next while cells allow receiving, it looks for a side neighbour that can slide
    /// in. It gives up as soon as something could still drop straight into the current cell. The
    /// move direction is the column and row difference from the side cell to the target.
    /// </summary>
    private MoveElementInfo FindFlankElement(CellModel targetCell)
    {
        Dictionary<CellModel, bool> checkedCells = new Dictionary<CellModel, bool>();

        CellModel sideCellModel = null;
        int testCount = 0;

        while (true)
        {
            if (testCount++ > 0)
            {
            }

            sideCellModel = GetSideSlideInCell(targetCell);
            if (sideCellModel != null)
            {
                break;
            }

            if (WillAnyElementMoveTo(targetCell, targetCell, checkedCells, 9999))
            {
                return null;
            }

            targetCell = targetCell.next;
            if (targetCell == null || !targetCell.isAllowReceive)
            {
                break;
            }
        }

        if (sideCellModel != null && isFlankInCellValid(targetCell))
        {
            Vector2 direction = new Vector2((float)(targetCell.col - sideCellModel.col), (float)(targetCell.row - sideCellModel.row));
            return new MoveElementInfo(sideCellModel.element, targetCell, direction, true); //need anim
        }
        return null;
    }

    private bool isFlankInCellValid(CellModel targetCell)
    {
        return true;
    }

    /// <summary>
    /// Memoised recursive search up the prev chain. It answers whether anything will still arrive
    /// at targetCell: a cell already waiting to receive, an enabled generator not cut off by a
    /// border, or a movable element whose arrow, position weight and weight allow it. Blocked
    /// candidates are pruned and the rest searched recursively. overFlow limits the depth, logging
    /// and returning false when it runs out.
    /// </summary>
    private bool WillAnyElementMoveTo(CellModel targetCell, CellModel startCell, Dictionary<CellModel, bool> checkedCells, int overFlow = 9999)
    {
        if (--overFlow < 0)
        {
            MTDebug.LogError("WillAnyElementMove dead loop startCell:" + startCell.pos);
            return false;
        }

        bool hasCheckedResult;
        if (checkedCells.TryGetValue(targetCell, out hasCheckedResult))
        {
            return hasCheckedResult;
        }

        List<CellModel> cells = GetAllPossibleDropOrSlideInCells(targetCell);
        for (int i = cells.Count - 1; i >= 0; i--)
        {
            CellModel cell = cells[i];
            if (cell.isBlockMove)
            {
                cells.RemoveAt(i);
                continue;
            }

            if (cell.isWaitReceive)
            {
                checkedCells.Add(targetCell, true);
                return true;
            }

            if (cell.HasGenerator() && cell.generatorEnable && !_grid.IsBorderBlock(cell, false))
            {
                checkedCells.Add(targetCell, true);
                return true;
            }

            if (cell.moveable && !cell.isDropLocked)
            {
                if (cell.Reverse) //原地不动箭头
                {
                    cells.RemoveAt(i);
                    continue;
                }

                // GetMinPosWeight returns -1 for no limit. A minimum below the target's posWeight
                // keeps that element from moving there.
                int minPosWeight = cell.element.GetMinPosWeight(targetCell);
                if (minPosWeight != -1 && minPosWeight < targetCell.posWeight)
                {
                    cells.RemoveAt(i);
                    continue;
                }

                if (targetCell.isFill)
                {
                    if (cell.HasElement() && cell.element.isHeavy)
                    {
                        cells.RemoveAt(i);
                        continue;
                    }
                }

                checkedCells.Add(targetCell, true);
                return true;
            }
        }

        for (int i = cells.Count - 1; i > -1; i--)
        {
            if (WillAnyElementMoveTo(cells[i], startCell, checkedCells, overFlow))
            {
                checkedCells.Add(targetCell, true);
                return true;
            }
        }

        checkedCells.Add(targetCell, false);

        return false;
    }

    /// <summary>
    /// Places a generated element one step behind its generator, or behind the newest element from
    /// the same generator that is still travelling. Here drow holds direction.x (a column step) and
    /// dcol holds direction.y (a row step). Example: direction (0,-1) puts the new element at
    /// generator row + 1.
    /// </summary>
    private Element CreateNewElementView(MoveElementInfo info)
    {
        CellModel cell = info.generatorCell;
        int drow = (int)info.direction.x;
        int dcol = (int)info.direction.y;

        MoveElementCmd moveCmd = null;
        if (_newElems.ContainsKey(cell))
        {
            List<MoveElementCmd> cmds = _newElems[cell];
            if (cmds.Count > 0)
            {
                moveCmd = cmds[cmds.Count - 1];
            }
        }

        int newRow = (moveCmd == null ? cell.row : moveCmd.currRow) - dcol;
        int newCol = (moveCmd == null ? cell.col : moveCmd.currCol) - drow;

        info.element.SetPosition(newRow, newCol);

        Element view = AssetUtility.CreateElement(info.element, true);
        if (moveCmd != null)
        {
            Vector3 pos = moveCmd.currViewPos;
            view.transform.SetPositionXY(pos.x - drow, pos.y - dcol, true);
        }
        currGridView.AddItem(view);

        return view;
    }

    /// <summary>
    /// Lists every active cell wrapped in a bubble, row by row from the top of the range.
    /// </summary>
    public List<CellModel> GetBubbleWrappedCells(GridModel grid)
    {
        List<CellModel> cells = new List<CellModel>();
        for (int i = grid.activeRange.minRow; i <= grid.activeRange.maxRow; ++i)
        {
            for (int j = grid.activeRange.minCol; j <= grid.activeRange.maxCol; ++j)
            {
                CellModel cell = grid.GetActiveCellAt(i, j);
                if (cell != null && cell.HasBubble)
                {
                    cells.Add(cell);
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// Lists active cells holding a climber, skipping climbers under an obstacle.
    /// </summary>
    public List<CellModel> GetClimberCells(GridModel grid)
    {
        List<CellModel> cells = new List<CellModel>();
        for (int i = grid.activeRange.minRow; i <= grid.activeRange.maxRow; ++i)
        {
            for (int j = grid.activeRange.minCol; j <= grid.activeRange.maxCol; ++j)
            {
                CellModel cell = grid.GetActiveCellAt(i, j);
                if (cell != null && cell.HasElement() &&
                    cell.element.type == ElementType.Climber && !cell.HasObstacle())   //有障碍物时跳过
                {
                    cells.Add(cell);
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// Chooses up to the configured spawn count of jam targets within 8 rows and columns of the
    /// jar, ignoring whether cells are active. Jammable cells without an obstacle come first.
    /// Random cells with an obstacle are added only to reach the count. Example: count 3, one clear
    /// cell and five obstructed cells give the clear cell plus two random obstructed ones. With six
    /// clear cells, three random ones remain after the shuffle and trim.
    /// </summary>
    private List<CellModel> GetJamJarTargets(CellModel jamJar)
    {
        int radius = 8;
        int jamJarRow = jamJar.row;
        int jamJarCol = jamJar.col;

        List<CellModel> center = new List<CellModel>();
        List<CellModel> secondary = new List<CellModel>();

        int minRow = jamJarRow - radius;
        int minCol = jamJarCol - radius;
        int maxRow = jamJarRow + radius;
        int maxCol = jamJarCol + radius;
        for (int r = minRow; r <= maxRow; ++r)
        {
            for (int c = minCol; c <= maxCol; ++c)
            {
                // no self
                if (r == jamJarRow && c == jamJarCol)
                {
                    continue;
                }

                // within grid cell
                CellModel cell = _grid.GetCellAt(r, c);
                if (cell == null)
                {
                    continue;
                }
                if (cell.CanJam)
                {
                    if (cell.obstacle == null)
                    {
                        center.Add(cell);
                    }
                    else
                    {
                        secondary.Add(cell);
                    }
                }
            }
        }

        int n = GameConfig.GetSpawnNumber(ElementType.JamJar);

        for (int rand = n - center.Count; rand > 0; --rand)
        {
            if (secondary.Count == 0)
            {
                break;
            }
            int index = QuabeRex.Actions.MTRandom.Next() % secondary.Count;
            center.Add(secondary[index]);
            secondary.RemoveAt(index);
        }

        center.ShuffleList<CellModel>();
        while (center.Count > n)
        {
            center.RemoveAt(0);
        }

        return center;
    }

    /// <summary>
    /// Picks up to the configured spawn count of random bubble-wrappable active cells. The result
    /// is null when there is none.
    /// </summary>
    private CellModel[] GetBubbleNozzleTargets(CellModel nozzleCell)
    {
        int amount = GameConfig.GetSpawnNumber(ElementType.BubbleNozzle);

        CellModel[] result = GetActiveCells(_grid, CellModel.VerifyBubbleWrapped, true, amount);
        return result;
    }

    /// <summary>
    /// Lists active cells whose element has the given type and is ready to trigger.
    /// </summary>
    public List<CellModel> GetWaitingTriggerCells(ElementType elementType)
    {
        List<CellModel> cells = new List<CellModel>();
        for (int i = grid.activeRange.minRow; i <= grid.activeRange.maxRow; ++i)
        {
            for (int j = grid.activeRange.minCol; j <= grid.activeRange.maxCol; ++j)
            {
                CellModel cell = grid.GetActiveCellAt(i, j);
                if (cell != null && cell.HasElement() && cell.element.type == elementType && cell.element.isReadyToTrigger)
                {
                    cells.Add(cell);
                }
            }
        }
        return cells;
    }

    public delegate bool CellFilter(CellModel cell);
    /// <summary>
    /// Scans the active range from maxRow down, left to right. It keeps cells that pass filter (a
    /// null filter keeps all), shuffles if asked, and keeps at most amount. It returns null instead
    /// of an empty array, so callers must null-check.
    /// </summary>
    public CellModel[] GetActiveCells(GridModel grid, CellFilter filter = null, bool randomOrder = false, int amount = 2147483647)
    {
        List<CellModel> cells = new List<CellModel>();
        GridRange range = grid.activeRange;
        int minRow = range.minRow;
        int minCol = range.minCol;
        int maxRow = range.maxRow;
        int maxCol = range.maxCol;
        for (int i = maxRow; i >= minRow; --i)
        {
            for (int j = minCol; j <= maxCol; ++j)
            {
                CellModel cell = grid.GetActiveCellAt(i, j);
                if (cell == null)
                {
                    continue;
                }
                if (filter == null || (filter != null && filter(cell)))
                {
                    cells.Add(cell);
                }
            }
        }

        int n = Mathf.Min(amount, cells.Count);
        CellModel[] result = new CellModel[n];
        if (cells.Count > 0)
        {
            if (randomOrder)
            {
                cells.ShuffleList<CellModel>();
            }
            cells.CopyTo(0, result, 0, n);
        }

        return result.Length > 0 ? result : null;
    }

    /// <summary>
    /// Same scan and null-on-empty contract, matching element type. ElementColor.None means any
    /// colour.
    /// </summary>
    public CellModel[] GetActiveCells(GridModel grid, ElementType type, ElementColor color = ElementColor.None, bool randomOrder = false, int amount = 2147483647)
    {
        List<CellModel> cells = new List<CellModel>();
        GridRange range = grid.activeRange;
        int minRow = range.minRow;
        int minCol = range.minCol;
        int maxRow = range.maxRow;
        int maxCol = range.maxCol;
        for (int i = maxRow; i >= minRow; --i)
        {
            for (int j = minCol; j <= maxCol; ++j)
            {
                CellModel cell = grid.GetActiveCellAt(i, j);
                if (cell == null || cell.element == null || cell.element.type != type || (color != ElementColor.None && color != cell.element.color))
                {
                    continue;
                }
                cells.Add(cell);
            }
        }

        int n = Mathf.Min(amount, cells.Count);
        CellModel[] result = new CellModel[n];
        if (cells.Count > 0)
        {
            if (randomOrder)
            {
                cells.ShuffleList<CellModel>();
            }
            cells.CopyTo(0, result, 0, n);
        }

        return result.Length > 0 ? result : null;
    }

    /// <summary>
    /// Looks through the view's items instead of the grid, returning element models of the given
    /// type and colour positioned outside the active range. An empty result is null.
    /// </summary>
    public ElementModel[] GetUnActiveCells(GridModel grid, ElementType type, ElementColor color = ElementColor.None, bool randomOrder = false, int amount = 2147483647)
    {
        List<ElementModel> cells = new List<ElementModel>();
        GridRange range = grid.activeRange;
        foreach (var item in currGridView.items.Keys)
        {
            Element ele = currGridView.items[item] as Element;
            if (ele == null)
            {
                continue;
            }
            ElementModel cell = ele.element;
            if (cell == null || cell.type != type || (color != ElementColor.None && color != cell.color))
            {
                continue;
            }
            // 循环块里面的 有可能未激活格子的道具
            if (cell.row < range.minRow || cell.row > range.maxRow || cell.col < range.minCol || cell.col > range.maxCol)
            {
                cells.Add(cell);
            }
        }

        int n = Mathf.Min(amount, cells.Count);
        ElementModel[] result = new ElementModel[n];
        if (cells.Count > 0)
        {
            if (randomOrder)
            {
                cells.ShuffleList<ElementModel>();
            }
            cells.CopyTo(0, result, 0, n);
        }

        return result.Length > 0 ? result : null;
    }

    /// <summary>
    /// Only the prev cell can feed a target, and only when neither the target's border nor the prev
    /// cell's border blocks the way.
    /// </summary>
    private List<CellModel> GetAllPossibleDropOrSlideInCells(CellModel targetCell)
    {
        List<CellModel> list = new List<CellModel>();
        if (targetCell.prev != null && !_grid.IsBorderBlock(targetCell, false) && !_grid.IsBorderBlock(targetCell.prev, true))
        {
            list.Add(targetCell.prev);
        }

        return list;
    }

    /// <summary>
    /// Lists cells a music note may move to next. A non-fill cell offers its next cell, or else a
    /// fill cell one step along its direction. It also offers the two non-fill cells beside the
    /// forward step. A fill cell offers only the cell one step back against its direction.
    /// </summary>
    public List<CellModel> GetNextCellsForMusicNote(CellModel targetCell)
    {
        List<CellModel> list = new List<CellModel>();

        int drow = (int)targetCell.direction.x;
        int dcol = (int)targetCell.direction.y;

        if (!targetCell.isFill)
        {
            if (targetCell.next != null)
            {
                list.Add(targetCell.next);
            }
            else
            {
                CellModel supCellMode = _grid.GetActiveCellAt(targetCell.row + dcol, targetCell.col + drow);
                if (supCellMode != null && supCellMode.isFill)
                {
                    list.Add(supCellMode);
                }
            }

            //添加两个补位置
            CellModel cell1 = null;
            CellModel cell2 = null;
            if (drow == 0)
            {
                cell1 = _grid.GetActiveCellAt(targetCell.row + dcol, targetCell.col - 1);
                cell2 = _grid.GetActiveCellAt(targetCell.row + dcol, targetCell.col + 1);
            }
            else
            {
                cell1 = _grid.GetActiveCellAt(targetCell.row - 1, targetCell.col + drow);
                cell2 = _grid.GetActiveCellAt(targetCell.row + 1, targetCell.col + drow);
            }
            if (cell1 != null && !cell1.isFill)
            {
                list.Add(cell1);
            }
            if (cell2 != null && !cell2.isFill)
            {
                list.Add(cell2);
            }
        }
        else
        {
            //计算反向
            drow = -drow;
            dcol = -dcol;

            CellModel cell = _grid.GetActiveCellAt(targetCell.row + dcol, targetCell.col + drow);
            if (cell != null)
            {
                list.Add(cell);
            }
        }

        return list;
    }

    /// <summary>
    /// A side cell may slide in only when it holds a movable, unlocked element with no border
    /// toward the target. Its own next cell must not be an empty cell it could drop into. The
    /// target must accept a slide from it, and heavy elements never slide into fill cells.
    /// </summary>
    private bool IsSlideInCellValid(CellModel cell, CellModel targetCell)
    {
        if (!cell.moveable || cell.isDropLocked)
        {
            return false;
        }

        if (grid.IsBorderBlock(cell, targetCell))
        {
            return false;
        }

        if (cell.next != null && cell.next.isEmpty)
        {
            if (!grid.IsBorderBlock(cell, cell.next))
            {
                return false;
            }
        }

        if (!targetCell.HasValidDirectionTobeSlideBy(cell))
        {
            return false;
        }

        if (targetCell.isFill)
        {
            if (cell.HasElement() && cell.element.isHeavy)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the slide-in candidates for targetCell: the two cells one step against its direction
    /// and one step to each side.
    /// </summary>
    private List<CellModel> GetAllSideSlideInCells(CellModel targetCell, bool force = false)
    {
        List<CellModel> result = new List<CellModel>(2);

        int drow = (int)targetCell.direction.x;
        int dcol = (int)targetCell.direction.y;

        CellModel sideModelL = null;
        CellModel sideModelR = null;

        if (drow == 0)
        {
            sideModelL = _grid.GetCellAt(targetCell.row - dcol, targetCell.col - 1);
            sideModelR = _grid.GetCellAt(targetCell.row - dcol, targetCell.col + 1);
        }
        else
        {
            sideModelL = _grid.GetCellAt(targetCell.row - 1, targetCell.col - drow);
            sideModelR = _grid.GetCellAt(targetCell.row + 1, targetCell.col - drow);
        }

        GridModel level = LevelController.Current.level.currentGrid;
        bool isTargetInRange = level.IsActiveCell(targetCell);
        bool isLeftInRange = sideModelL != null && level.IsActiveCell(sideModelL);
        bool isRightInRange = sideModelR != null && level.IsActiveCell(sideModelR);
        // When only one side is active, the side whose active state matches the target's is kept.
        // Example: target active, left active, right inactive drops right. Target inactive, left
        // active, right inactive drops left.
        if (isLeftInRange ^ isRightInRange)
        {
            if (isLeftInRange != isTargetInRange)
            {
                sideModelL = null;
            }
            else
            {
                sideModelR = null;
            }
        }

        if (sideModelL != null && !IsSlideInCellValid(sideModelL, targetCell))
        {
            sideModelL = null;
        }
        if (sideModelR != null && !IsSlideInCellValid(sideModelR, targetCell))
        {
            sideModelR = null;
        }

        // force skips the arrow and position-weight checks, as bubble moves in
        // GetBubbleTargetChains require.
        if (!force)
        {
            if (sideModelL != null)
            {
                if (sideModelL.Reverse) //原地不动箭头
                {
                    sideModelL = null;
                }
                else
                {
                    int minPosWeight = sideModelL.element.GetMinPosWeight(targetCell);
                    if (minPosWeight != -1 && minPosWeight < targetCell.posWeight)
                    {
                        sideModelL = null;
                    }
                }
            }
            if (sideModelR != null)
            {
                if (sideModelR.Reverse)
                {
                    sideModelR = null;
                }
                else
                {
                    int minPosWeight = sideModelR.element.GetMinPosWeight(targetCell);
                    if (minPosWeight != -1 && minPosWeight < targetCell.posWeight)
                    {
                        sideModelR = null;
                    }
                }
            }
        }

        if (sideModelL != null)
        {
            result.Add(sideModelL);
        }
        if (sideModelR != null)
        {
            result.Add(sideModelR);
        }

        return result;
    }

    /// <summary>
    /// Keeps side prevs that can move, are not border-blocked or locked, are not a reverse arrow,
    /// and whose element's position weight allows reaching targetCell.
    /// </summary>
    private List<CellModel> GetValidSidePrevs(CellModel targetCell)
    {
        List<CellModel> list = new List<CellModel>();
        if (targetCell.sidePrevs != null)
        {
            for (int i = 0; i < targetCell.sidePrevs.Count; ++i)
            {
                CellModel cellModel = targetCell.sidePrevs[i];
                if (cellModel.moveable && !_grid.IsBorderBlock(targetCell, cellModel) && !cellModel.isDropLocked)
                {
                    if (cellModel.Reverse) //原地不动箭头
                    {
                        continue;
                    }

                    int minPosWeight = cellModel.element.GetMinPosWeight(targetCell);
                    if (minPosWeight != -1 && minPosWeight < targetCell.posWeight)
                    {
                        continue;
                    }

                    list.Add(cellModel);
                }
            }
        }

        return list;
    }

    private CellModel GetMovableSidePrevCell(CellModel targetCell)
    {
        List<CellModel> list = GetValidSidePrevs(targetCell);

        if (list.Count > 0)
        {
            if (list.Count > 1)
            {
                // Only the first two valid side prevs are ever chosen, each with even odds.
                return (UnityEngine.Random.Range(0f, 1f)) < 0.5f ? list[0] : list[1];
            }
            return list[0];
        }

        return null;
    }

    // 如果两个都有 随机给一个
    private CellModel GetSideSlideInCell(CellModel targetCell)
    {
        List<CellModel> cells = GetAllSideSlideInCells(targetCell);

        if (cells.Count == 2)
        {
            return (UnityEngine.Random.Range(0f, 1f)) < 0.5f ? cells[0] : cells[1];
        }
        else if (cells.Count == 1)
        {
            return cells[0];
        }

        return null;
    }

    /// <summary>
    /// Pairs bubble (or climber) cells with the cell each one trades places with, then returns
    /// chains. Each chain starts at a non-bubble, non-climber cell and follows the pairings through
    /// consecutive bubble cells. Straight moves into prev cells are settled first. Climbers with no
    /// prev are reported through topClimbers.
    /// </summary>
    private List<List<CellModel>> GetBubbleTargetChains(List<CellModel> bubbleCells, bool includeSideMove, ref List<CellModel> topClimbers)
    {
        Dictionary<CellModel, CellModel> commands = new Dictionary<CellModel, CellModel>();
        Dictionary<CellModel, List<CellModel>> sideTargets = new Dictionary<CellModel, List<CellModel>>();
        Dictionary<CellModel, int> blockMap = new Dictionary<CellModel, int>();

        //先处理所有直线移动
        for (int i = bubbleCells.Count - 1; i >= 0; --i)
        {
            CellModel bubble = bubbleCells[i];
            CellModel target = bubble.prev;
            if (target != null && target.moveable && !_grid.IsBorderBlock(target, bubble))
            {
                commands.Add(target, bubble);
                bubbleCells.RemoveAt(i);
            }
            else if (target == null && bubble.element.type == ElementType.Climber)
            {
                topClimbers.Add(bubble);
            }
        }

        // Side moves: a bubble with exactly one free side takes it and marks that side taken (0).
        // A bubble with two sides enters a contest, and blockMap counts how many unresolved
        // bubbles want each side.
        if (includeSideMove)
        {
            //然后判断所有侧移, 统计占位
            for (int i = bubbleCells.Count - 1; i >= 0; --i)
            {
                CellModel bubble = bubbleCells[i];
                List<CellModel> sides = GetAllSideSlideInCells(bubble, true);

                for (int k = sides.Count - 1; k >= 0; --k)
                {
                    if (commands.ContainsKey(sides[k]))
                    {
                        sides.RemoveAt(k);
                    }
                }

                if (sides.Count == 2)
                {
                    sideTargets.Add(bubble, sides);

                    for (int j = sides.Count - 1; j >= 0; --j)
                    {
                        if (blockMap.ContainsKey(sides[j]))
                        {
                            if (blockMap[sides[j]] > 0)
                            {
                                blockMap[sides[j]] += 1;
                            }
                        }
                        else
                        {
                            blockMap.Add(sides[j], 1);
                        }
                    }
                }
                else
                {
                    if (sides.Count == 1)
                    {
                        commands.Add(sides[0], bubble);
                        if (blockMap.ContainsKey(sides[0]))
                        {
                            blockMap[sides[0]] = 0;
                        }
                    }
                    bubbleCells.RemoveAt(i);
                }
            }

            //开始按照规则处理侧面
            for (int k = bubbleCells.Count - 1; k >= 0; --k)
            {
                CellModel bubble = bubbleCells[k];
                List<CellModel> targets = sideTargets[bubble];
                int leftBlock = blockMap[targets[0]];
                int rightBlock = blockMap[targets[1]];

                // Both sides already taken, so this bubble stays.
                if (leftBlock + rightBlock == 0)
                {
                    continue;
                }

                int winnerIndex = -1;
                // The winner is the less contested side that is still free. Example: left 1 and
                // right 2 give left; left 0 and right 2 give right. Ties are random. The chosen
                // side is then marked taken and the other's count drops by one.
                if (leftBlock < rightBlock)
                {
                    winnerIndex = (leftBlock > 0) ? 0 : 1;
                }
                else if (rightBlock < leftBlock)
                {
                    winnerIndex = (rightBlock > 0) ? 1 : 0;
                }
                else
                {
                    winnerIndex = (UnityEngine.Random.Range(0f, 1f)) < 0.5f ? 0 : 1;
                }

                if (winnerIndex == 0)
                {
                    commands.Add(targets[0], bubble);
                    blockMap[targets[0]] = 0;
                    blockMap[targets[1]] = Mathf.Max(0, rightBlock - 1);
                }
                else
                {
                    commands.Add(targets[1], bubble);
                    blockMap[targets[1]] = 0;
                    blockMap[targets[0]] = Mathf.Max(0, leftBlock - 1);
                }
            }
        }

        //从每个根组织成一个chain, 先找到起始点
        List<List<CellModel>> chainTargets = new List<List<CellModel>>();
        Dictionary<CellModel, CellModel>.Enumerator it = commands.GetEnumerator();
        while (it.MoveNext())
        {
            CellModel target = it.Current.Key;
            if (target.HasBubble || target.element.type == ElementType.Climber)
            {
                continue;
            }

            List<CellModel> chain = new List<CellModel>();
            chain.Add(target);
            CellModel destCell = target;
            while (commands.ContainsKey(destCell))
            {
                destCell = commands[destCell];
                chain.Add(destCell);
            }

            chainTargets.Add(chain);
        }

        return chainTargets;
    }

    public int matchCount
    {
        get
        {
            return _matchCount;
        }
    }

    /// <summary>
    /// Non-positive scores are ignored. Positive ones add to the running total and the top bar.
    /// </summary>
    public void AddScore(int score)
    {
        if (score <= 0)
        {
            return;
        }
        _scoreCount += score;
        LevelTopBar.Current.AddScore(score);
    }

    /// <summary>
    /// Collects active cells in a square of side 2×distance+1 around (row, col), optionally without
    /// the centre. With includeCorner false, it drops cells closer than cornerSize (in Manhattan
    /// steps) to any corner. Example: distance 2 and cornerSize 2 leave a 13-cell diamond. When
    /// amount is positive and exceeded, a random subset of amount cells is returned.
    /// </summary>
    public List<CellModel> GetAdjacentCells(int row, int col, int distance, int amount, CellFilter filter, bool includeSelf, bool includeCorner = true, int cornerSize = 1)
    {
        // filter could be null
        List<CellModel> list = new List<CellModel>();
        int min_row = row - distance;
        int max_row = row + distance;
        int min_col = col - distance;
        int max_col = col + distance;
        for (int r = min_row; r <= max_row; ++r)
        {
            for (int c = min_col; c <= max_col; ++c)
            {
                if (r == row && c == col && !includeSelf)
                {
                    continue;
                }
                int dLeftDown = r - min_row + c - min_col;
                int dRightDown = (r - min_row) + (max_col - c);
                int dLeftUp = (max_row - r) + (c - min_col);
                int dRightUp = (max_row - r) + (max_col - c);
                if (!includeCorner && (dLeftDown < cornerSize || dRightDown < cornerSize || dLeftUp < cornerSize || dRightUp < cornerSize))
                {
                    continue;
                }
                CellModel cell = _grid.GetActiveCellAt(r, c);
                if (cell == null)
                {
                    continue;
                }
                if (filter == null || (filter != null && filter(cell)))
                {
                    list.Add(cell);
                }
            }
        }
        if (amount > 0 && list.Count > amount)
        {
            list.ShuffleList<CellModel>();
            List<CellModel> result = new List<CellModel>(amount);
            for (int i = 0; i < amount; ++i)
            {
                result.Add(list[i]);
            }
            return result;
        }
        else
        {
            return list;
        }
    }

    /// <summary>
    /// Counts each visible jelly colour in the active range, skipping None, elim-locked elements
    /// and excepted colours, and returns the most frequent one. It returns None when nothing
    /// counts. Ties keep whichever colour dictionary enumeration reaches first.
    /// </summary>
    public ElementColor GetMajorColor(List<ElementColor> exceptColors)
    {
        Dictionary<ElementColor, int> dic = new Dictionary<ElementColor, int>();
        int minRow = _grid.activeRange.minRow;
        int maxRow = _grid.activeRange.maxRow;
        int minCol = _grid.activeRange.minCol;
        int maxCol = _grid.activeRange.maxCol;
        for (int r = minRow; r <= maxRow; ++r)
        {
            for (int c = minCol; c <= maxCol; ++c)
            {
                CellModel cell = _grid.GetCellAt(r, c);
                if (cell == null)
                {
                    continue;
                }
                ElementColor color = cell.showedJellyColor;
                if (color == ElementColor.None || cell.element.isElimLocked)
                {
                    continue;
                }
                if (exceptColors != null && exceptColors.Contains(color))
                {
                    continue;
                }
                if (dic.ContainsKey(color))
                {
                    dic[color]++;
                }
                else
                {
                    dic.Add(color, 1);
                }
            }
        }

        ElementColor majorColor = ElementColor.None;
        int majorCount = 0;
        foreach (ElementColor color in dic.Keys)
        {
            if (dic[color] > majorCount)
            {
                majorColor = color;
                majorCount = dic[color];
            }
        }
        return majorColor;
	}

    /// <summary>
    /// Appends to targets every eliminable match element showing targetColor, skipping elim-locked
    /// ones. With isOtherComplex, only plain jellies without obstacles count. Passing an existing
    /// list accumulates, so repeated calls can add duplicates.
    /// </summary>
    public List<ElementModel> GetColorBombTargets(ElementColor targetColor, List<ElementModel> targets = null, bool isOtherComplex = false)
    {
        if (targets == null)
        {
            targets = new List<ElementModel>();
        }
        if (targetColor == ElementColor.None)
        {
            return targets;
        }
        int minRow = _grid.activeRange.minRow;
        int maxRow = _grid.activeRange.maxRow;
        int minCol = _grid.activeRange.minCol;
        int maxCol = _grid.activeRange.maxCol;
        for (int r = minRow; r <= maxRow; ++r)
        {
            for (int c = minCol; c <= maxCol; ++c)
            {
                CellModel cell = _grid.GetCellAt(r, c);
                if (cell == null || !cell.isElimByBomb)
                {
                    continue;
                }
                if (cell.showedColor != targetColor)
                {
                    continue;
                }
                if (cell.element == null || cell.element.isElimLocked || !cell.element.isMatchElement)
                {
                    continue;
                }
                if (isOtherComplex && (cell.HasObstacle() || !cell.element.IsJellyOrMarkedJelly))
                {
                    continue;
                }
                targets.Add(cell.element);
            }
        }
        return targets;
    }

    /// <summary>
    /// Swaps newElem into oldElem's cell, inheriting motion state, lock, position weights and
    /// position. A moving old element points to its replacement and shares its move info, so an
    /// in-flight fall continues. Optionally destroys the old view and creates the new one, passing
    /// whether the element lies outside the camera viewport. It always returns true.
    /// </summary>
    public bool ReplaceElement(ElementModel oldElem, ElementModel newElem, bool destoryOld = true, bool createNew = true)
    {
        CellModel cell = _grid.GetCellAt(oldElem.row, oldElem.col);

        newElem.isMoving = oldElem.isMoving;
        newElem.elimLocker = oldElem.elimLocker;

        newElem.SwapMinPosWeights(oldElem);
        newElem.SetPosition(oldElem.row, oldElem.col);

        cell.element = newElem;

        if (oldElem.isMoving)
        {
            oldElem.alternateElement = newElem;
            newElem.moveInfo.Clone(oldElem.moveInfo);
        }

        if (destoryOld)
        {
            Element item = currGridView.GetElement(oldElem);
            currGridView.DestroyItem(item, true);
        }

        if (createNew)
        {
            Element eView = AssetUtility.CreateElement(newElem, !GridCamera.current.viewport.IsIn(newElem.range));
            currGridView.AddItem(eView);
        }

        return true;
    }

    /// <summary>
    /// Steady borders ignore hits. Other borders lose one hp and are removed from the grid when
    /// removable. The hit command is queued either way.
    /// </summary>
    public bool EliminateBorder(BorderModel border)
    {
        if (border == null || border.IsSteady)
        {
            return false;
        }

        border.Hp--;

        if (border.CanRemove)
        {
            grid.RemoveBorder(border.key1, border.key2);
        }

        _commander.AddCommand(new ElimBorderCmd(border), 0, false);

        return true;
    }


    /// <summary>
    /// Applies one hit to a cell from the flagged source. The obstacle is handled first and absorbs
    /// the hit unless it passes eliminations through, or a colour bomb hits a complex element. Then
    /// the element is hit, or, when that element branch is not taken, the cell's addition. The
    /// return value is the score gathered.
    /// </summary>
    public int EliminateCell(CellModel cell, ElimSource source, bool elimSilently = false, CellModel jamSourceCell = null, SideElimData sideElimData = null)
    {
        bool isByMatch = source.Has(ElimSource.Match);
        bool isByBomb = source.Has(ElimSource.Bomb);
        bool isByColorBomb = source.Has(ElimSource.ColorBomb);
        bool isBySide = source.Has(ElimSource.Side);
        bool isByuUmbrella = source.Has(ElimSource.Umbrella);

        if (cell == null)
        {
            return 0;
        }

        LevelController.Current.currGridView.ShakeCurtain(cell);
        int score = 0;
        int sec = 0;

        // A match fed by a jam cell spreads jam to this cell first, whatever the cell holds.
        if (jamSourceCell != null && jamSourceCell.hasJam && isByMatch)
        {
            SprawlJam(cell, 0);
        }

        if (cell.HasObstacle())
        {
            ObstacleModel obstacle = cell.obstacle;
            if (CanBreakObstacle(source, obstacle))
            {
                if (_elimChecker.PassMultipleHit(source, obstacle, cell.pos))
                {
                    sec = BreakObstacle(obstacle);
                    AddScore(sec);
                    score += sec;
                }
            }
            if (obstacle.isPassElim || (isByColorBomb && cell.HasComplexElement()))
            {
                // pass to element elimination
            }
            //魔镜在障碍物之上
            else if (cell.HasElement() && cell.element.isComplex && cell.element.color == ElementColor.MagicMirror && isByMatch)
            {
                // A magic-mirror complex above an obstacle stays in place on a match: notElim
                // makes EliminateElement skip Eliminate() while the rest of its handling still
                // runs.
                cell.element.notElim = true;
            }
            else
            {
                return score;
            }
        }

        // A lawnmower hit skips music notes and colour bombs. That skips the element branch, so
        // the hit falls through to the addition branch.
        if (cell.HasElement() && (!source.Has(ElimSource.Lawnmower) || (cell.element.type != ElementType.MusicNote && !cell.element.isColorBomb)))
        {
            ElementModel element = cell.element;
            if (element.isElimLocked)
            {
                return score;
            }

            if (!CanEliminateElement(source, element, sideElimData))
            {
                // An element that refuses a non-side hit gives feedback only if it is an umbrella.
                if (!isBySide)
                {
                    if (element.isUmbrella)
                    {
                        LevelController.Current.currGridView.GetElement(element).PlayAffectedAni();
                    }
                }
                return score;
            }

            // A side hit converts a colour copier to the source colour instead of eliminating it.
            // A None colour leaves it unchanged.
            if (isBySide && element.type == ElementType.ColorCopier)
            {
                if (sideElimData.color != ElementColor.None)
                {
                    _commander.AddCommand(new ConvertColorCopierCmd(cell, sideElimData.color), 0, false);
                }
                return score;
            }

            if (_elimChecker.PassMultipleHit(source, element, cell.pos))
            {
                sec = EliminateElement(cell, element, jamSourceCell, elimSilently, source, sideElimData);
                score += sec;
            }
        }

        else if (cell.HasAddition())
        {
            // Bomb, umbrella and side hits crush an addition only when it is bomb-eliminable.
            // Other sources always crush it.
            if (isByBomb || isByuUmbrella || isBySide)
            {
                if (cell.addition.isElimByBomb)
                {
                    sec = CrushAddition(cell.addition);
                    AddScore(sec);
                    score += sec;
                }
            }
            else
            {
                sec = CrushAddition(cell.addition);
                AddScore(sec);
                score += sec;
            }
        }
        return score;
    }

    public void ClearCell(CellModel cell, float recieveDelayTime = 0)
    {
        if (cell == null)
        {
            return;
        }
        _commander.AddCommand(new ClearCellCmd(cell, recieveDelayTime), 0, false);
    }

    /// <summary>
    /// Hits every collected neighbour with a Side source and its paired source data, delays its
    /// refill and shows its score. Count is re-read on each pass, so cells appended by these
    /// eliminations are handled in the same call. Both lists are emptied afterwards.
    /// </summary>
    public void StartSideEliminate()
    {
        ModelBinder.OnPropChanged("OnStartSideEliminate", _sideElimCells);

        for (int i = 0; i < _sideElimCells.Count; i++)
        {
            CellModel cell = _sideElimCells[i];
            ElementColor cellColor = cell.showedColor;
            SideElimData cellEliminateData = _sideElimSourceData[i];
            int score = EliminateCell(cell, ElimSource.Side, false, null, cellEliminateData);
            SetCellRecvDelayTime(cell, 0.334f);

            EffectController.Current.ShowElimScore(cell.row, cell.col, score, cellColor, 1);
        }
        _sideElimCells.Clear();
        _sideElimSourceData.Clear();
    }

    /// <summary>
    /// Applies the delay to every cell in range. Out-of-grid positions give null cells and are
    /// skipped.
    /// </summary>
    public void SetCellRecvDelayTime(GridRange range, float delayTime)
    {
        for (int r = range.minRow; r <= range.maxRow; ++r)
        {
            for (int c = range.minCol; c <= range.maxCol; ++c)
            {
                SetCellRecvDelayTime(_grid.GetCellAt(r, c), delayTime);
            }
        }
    }

    /// <summary>
    /// Cells holding a resting element are left alone. Only cells that currently forbid receiving
    /// get the delay, and the commander keeps the largest delay set on a cell.
    /// </summary>
    public void SetCellRecvDelayTime(CellModel cell, float delayTime)
    {
        if (cell == null)
        {
            return;
        }
        if (cell.HasElement() && !cell.element.isMoving)
        {
            return;
        }
        if (cell.isForbidReceive)
        {
            _commander.SetCellRecvDelayTime(cell, delayTime); //如果是multi, 会只保留最大的
        }
    }

    /// <summary>
    /// Reopens a cell for refill, but never while a resting element or an obstacle is on it.
    /// </summary>
    public void SetCellAllowReceive(CellModel cell)
    {
        if (cell.HasElement() && !cell.element.isMoving)
        {
            return;
        }
        if (cell.isForbidReceive)
        {
            if (!cell.HasObstacle())
            {
                cell.AllowToReceive();
            }
        }
    }

    public void AddDelayBornElement(ElementModel elimElement, ElementModel bornElement)
    {
        _delayBornElems.Add(elimElement, bornElement);
    }

    /// <summary>
    /// Hands out the born element once and removes it, so a second lookup for the same element
    /// returns null.
    /// </summary>
    public ElementModel GetDelayBornElement(ElementModel element)
    {
        ElementModel bornElement = null;
        if (_delayBornElems.ContainsKey(element))
        {
            bornElement = _delayBornElems[element];
            _delayBornElems.Remove(element); //用完立刻移除
        }
        return bornElement;
    }

    /// <summary>
    /// Routes a real swap to its elimination. Normal swaps eliminate their matches. Combos put the
    /// colour bomb, striped, square, cross or fish cell first where the helper needs that order.
    /// Dye swap types are accepted and queue nothing here.
    /// </summary>
    private void EliminateSwap(SwapablePair pair)
    {
        switch (pair.type)
        {
            case SwapType.Normal:
                List<MatchInfo> matchInfos = new List<MatchInfo>();
                if (pair.activeMatchInfo != null)
                {
                    matchInfos.Add(pair.activeMatchInfo);
                }
                if (pair.passiveMatchInfo != null)
                {
                    matchInfos.Add(pair.passiveMatchInfo);
                }
                ModelBinder.OnPropChanged(ModelPropKey.OnSwitchMatch.ToString(), matchInfos);
                EliminateMatches(matchInfos);
                break;
            case SwapType.Color:
            case SwapType.Color_Fish:
            case SwapType.Color_Square:
            case SwapType.Color_Striped:
            case SwapType.Color_Cross:
                if (pair.activeCell.element.isColorBomb)
                {
                    EliminateColorAndOther(pair.activeCell, pair.passiveCell, pair);
                }
                else
                {
                    EliminateColorAndOther(pair.passiveCell, pair.activeCell, pair);
                }
                break;
            case SwapType.Color_Color:
                EliminateColorAndColor(pair.passiveCell, pair.activeCell);
                break;
            case SwapType.Striped_Striped:
                EliminateStripedAndStriped(pair.passiveCell, pair.activeCell);
                break;
            case SwapType.Square_Striped:
                EliminateStripedAndStriped(pair.passiveCell, pair.activeCell);
                break;
            case SwapType.Square_Square:
                EliminateSquareAndSquare(pair.passiveCell, pair.activeCell);
                break;
            case SwapType.Cross_Cross:
                EliminateCrossAndCross(pair.passiveCell, pair.activeCell);
                break;
            case SwapType.Cross_Square:
                EliminateSquareAndStriped(pair.passiveCell, pair.activeCell); // eliminate square and striped
                break;
            case SwapType.Cross_Striped:
                EliminateSquareAndStriped(pair.passiveCell, pair.activeCell); // eliminate square and striped
                break;
            case SwapType.Striped_Normal:
                if (pair.activeCell.element.isStripedBomb)
                {
                    EliminateStripedAndNormal(pair.activeCell, pair.passiveCell, pair);
                }
                else
                {
                    EliminateStripedAndNormal(pair.passiveCell, pair.activeCell, pair);
                }
                break;
            case SwapType.Square_Normal:
                if (pair.activeCell.element.isSquareBomb)
                {
                    EliminateSquareAndNormal(pair.activeCell, pair.passiveCell, pair);
                }
                else
                {
                    EliminateSquareAndNormal(pair.passiveCell, pair.activeCell, pair);
                }
                break;
            case SwapType.Cross_Normal:
                if (pair.activeCell.element.isCrossBomb)
                {
                    EliminateCrossAndNormal(pair.activeCell, pair.passiveCell, pair);
                }
                else
                {
                    EliminateCrossAndNormal(pair.passiveCell, pair.activeCell, pair);
                }
                break;
            case SwapType.Fish_Fish:
            case SwapType.Striped_Fish:
            case SwapType.Square_Fish:
                // eliminate fish fish
                if (pair.passiveCell.element.isFish)
                {
                    EliminateFishAndOther(pair.passiveCell, pair.activeCell);
                }
                else
                {
                    EliminateFishAndOther(pair.activeCell, pair.passiveCell);
                }
                break;
            case SwapType.Dye:
            case SwapType.Dye_Fish:
            case SwapType.Dye_Striped:
            case SwapType.Dye_Square:
            case SwapType.Dye_Color:
            case SwapType.Dye_Dye:
                break;
        }
    }

    /// <summary>
    /// For each match, bumps the round and combo counters, picks the sound, records side shakes and
    /// queues a MatchCmd. Side eliminations and shakes are flushed after all matches. The first
    /// match of a round plays a sound chosen by the first cell's element. Later matches play rising
    /// sounds clamped to 2–9, so the 5th plays 5 and the 12th plays 9.
    /// </summary>
    public void EliminateMatches(List<MatchInfo> matchInfos)
    {
        for (int i = 0, n = matchInfos.Count; i < n; ++i)
        {
            MatchInfo matchInfo = matchInfos[i];

            _matchCount++;
            _comboMatchCount++;
            int sec = 0;
            int sec1 = matchInfo.matchCells.Count;

            sec *= _matchCount;
            AddScore(sec);
            if (_matchCount == 1 && sec1 >= 1)
            {
                if (matchInfo.containClock)
                {
                    SoundManager.Instance.PlayClockSound(SoundManager.ClockSoundType.Match);
                }
                else
                {
                    switch (matchInfo.matchCells[0].element.type)
                    {
                        case ElementType.CupCake:
                            SoundManager.Instance.ElimTeaCup();
                            break;
                        case ElementType.Waffle:
                            SoundManager.Instance.ElimBook();
                            break;
                        case ElementType.MiceBox:
                            SoundManager.Instance.ElimMiceBox(1);
                            break;
                        case ElementType.HoneyJar:
                            SoundManager.Instance.BreakHoneyJar();
                            break;
                        default:
                            SoundManager.Instance.ElimElement(1);
                            break;
                    }
                }
            }
            else if (_matchCount >= 2)
            {
                SoundManager.Instance.ElimElement(Mathf.Clamp(_matchCount, 2, 9));
            }

            for (int j = 0; j < matchInfo.matchCells.Count; ++j)
            {
                // The cells are held in _currCheckMatchCells only while this match is queued, and
                // then cleared.
                _currCheckMatchCells.Add(matchInfo.matchCells[j]);
                TryAddSideShake(matchInfo.matchCells[j].pos);
            }
            _commander.AddCommand(new MatchCmd(matchInfo, sec), 0, false);

            _currCheckMatchCells.Clear();
        }
        StartSideEliminate();
        StartSideShake();
    }

    /// <summary>
    /// Colour bomb swapped with another piece, targeting that piece's colour. Without matches, both
    /// cells are silently eliminated and the element-pair command is queued. With matches, the
    /// position-based colour command carries the match infos, and neither cell is eliminated here.
    /// </summary>
    private void EliminateColorAndOther(CellModel colorCell, CellModel otherCell, SwapablePair pair)
    {
        ElementColor color = otherCell.element.color;

        List<MatchInfo> matchInfos = new List<MatchInfo>();
        if (pair.activeMatchInfo != null)
        {
            matchInfos.Add(pair.activeMatchInfo);
        }
        if (pair.passiveMatchInfo != null)
        {
            matchInfos.Add(pair.passiveMatchInfo);
        }

        CellModel jamCell = hasJamInCells(colorCell, otherCell);

        ElementModel colorElem = colorCell.element;
        ElementModel otherElem = otherCell.element;

        if (matchInfos.Count == 0)
        {
            EliminateCell(colorCell, ElimSource.ColorBomb, true, jamCell);
            EliminateCell(otherCell, ElimSource.ColorBomb, true, jamCell);

            _commander.AddCommand(new ElimColorCmd(colorElem, otherElem), 0, false);
        }
        else
        {
            _commander.AddCommand(new ElimColorCmd(colorElem.row, colorElem.col, color, false, matchInfos), 0, false);
        }
    }

    /// <summary>
    /// Elements and the jam cell are captured before EliminateCell runs, so the combo command gets
    /// the original models. Side eliminations are flushed before the command is queued.
    /// </summary>
    private void EliminateColorAndColor(CellModel colorCell1, CellModel colorCell2)
    {
        CellModel jamCell = hasJamInCells(colorCell1, colorCell2);

        ElementModel e1 = colorCell1.element;
        ElementModel e2 = colorCell2.element;

        EliminateCell(colorCell1, ElimSource.Undefined, true, jamCell);
        EliminateCell(colorCell2, ElimSource.Undefined, true, jamCell);

        StartSideEliminate();
        
        _commander.AddCommand(new ElimColorColorCmd(e1, e2), 0, false);

        QuabeRex.Singleton<UnitySocial>.Instance.TryGotSwitchColorAndColorAchievement();
    }

    // 魔力镜子
    public void EliminateColorAndColorMagicMirror(MatchInfo info)
    {
        StartSideEliminate();

        _commander.AddCommand(new ElimColorColorCmd(info), 0, false);
    }

    /// <summary>
    /// Handles both Striped_Striped and Square_Striped, since the dispatcher sends both here. Both
    /// cells are eliminated silently before the combined command is queued.
    /// </summary>
    private void EliminateStripedAndStriped(CellModel cell1, CellModel cell2)
    {
        CellModel jamCell = hasJamInCells(cell1, cell2);

        ElementModel e1 = cell1.element;
        ElementModel e2 = cell2.element;

        EliminateCell(cell1, ElimSource.Undefined, true, jamCell);
        EliminateCell(cell2, ElimSource.Undefined, true, jamCell);
        StartSideEliminate();
        _commander.AddCommand(new ElimStripedStripedCmd(e1, e2), 0, false);
    }

    /// <summary>
    /// Handles both Cross_Square and Cross_Striped swaps with one square-and-striped command.
    /// </summary>
    private void EliminateSquareAndStriped(CellModel cell1, CellModel cell2)
    {
        CellModel jamCell = hasJamInCells(cell1, cell2);

        ElementModel e1 = cell1.element;
        ElementModel e2 = cell2.element;

        EliminateCell(cell1, ElimSource.Undefined, true, jamCell);
        EliminateCell(cell2, ElimSource.Undefined, true, jamCell);
        StartSideEliminate();

        _commander.AddCommand(new ElimSquareStripedCmd(e1, e2, jamCell), 0, false);
    }

    /// <summary>
    /// GameConfig.HOP_TYPE 0 or 1 picks the square+square variant. Any other value queues no blast.
    /// </summary>
    private void EliminateSquareAndSquare(CellModel cell1, CellModel cell2)
    {
        CellModel jamCell = hasJamInCells(cell1, cell2);

        ElementModel e1 = cell1.element;
        ElementModel e2 = cell2.element;

        EliminateCell(cell1, ElimSource.Undefined, true, jamCell);
        EliminateCell(cell2, ElimSource.Undefined, true, jamCell);
        StartSideEliminate();

        if (GameConfig.HOP_TYPE == 0)
        {
            _commander.AddCommand(new ElimSquareSquareNoColorCmd(e1, e2), 0, false);
        }
        else if (GameConfig.HOP_TYPE == 1)
        {
            _commander.AddCommand(new ElimSquareSquareCmd(e1, e2), 0, false);
        }
    }

    private void EliminateCrossAndCross(CellModel cell1, CellModel cell2)
    {
        CellModel jamCell = hasJamInCells(cell1, cell2);

        ElementModel e1 = cell1.element;
        ElementModel e2 = cell2.element;

        EliminateCell(cell1, ElimSource.Undefined, true, jamCell);
        EliminateCell(cell2, ElimSource.Undefined, true, jamCell);
        StartSideEliminate();

        _commander.AddCommand(new ElimSquareSquareNoColorCmd(e1, e2), 0, false);
    }

    /// <summary>
    /// cell1 holds the square bomb. Matches made by the swap are eliminated first, then only the
    /// bomb cell, since the normal piece goes with its match. The blast variant follows
    /// GameConfig.HOP_TYPE.
    /// </summary>
    private void EliminateSquareAndNormal(CellModel cell1, CellModel cell2, SwapablePair pair)
    {
        List<MatchInfo> matchInfos = new List<MatchInfo>();
        if (pair.activeMatchInfo != null)
        {
            matchInfos.Add(pair.activeMatchInfo);
        }
        if (pair.passiveMatchInfo != null)
        {
            matchInfos.Add(pair.passiveMatchInfo);
        }
        ModelBinder.OnPropChanged(ModelPropKey.OnSwitchMatch.ToString(), matchInfos);
        EliminateMatches(matchInfos);

        CellModel jamCell = hasJamInCells(cell1, cell2);
        ElementModel element = cell1.element;

        EliminateCell(cell1, ElimSource.Undefined, true, jamCell);
        StartSideEliminate();

        if (GameConfig.HOP_TYPE == 0)
        {
            _commander.AddCommand(new ElimSquareNoColorCmd(element, 1), 0, false);
        }
        else if (GameConfig.HOP_TYPE == 1)
        {
            _commander.AddCommand(new ElimSquareCmd(element, 1), 0, false);
        }
    }

    /// <summary>
    /// Same flow as square+normal, but a line blast is queued only when GameConfig.HOP_TYPE is 0.
    /// </summary>
    private void EliminateStripedAndNormal(CellModel cell1, CellModel cell2, SwapablePair pair)
    {
        List<MatchInfo> matchInfos = new List<MatchInfo>();
        if (pair.activeMatchInfo != null)
        {
            matchInfos.Add(pair.activeMatchInfo);
        }
        if (pair.passiveMatchInfo != null)
        {
            matchInfos.Add(pair.passiveMatchInfo);
        }
        ModelBinder.OnPropChanged(ModelPropKey.OnSwitchMatch.ToString(), matchInfos);
        EliminateMatches(matchInfos);

        CellModel jamCell = hasJamInCells(cell1, cell2);

        ElementModel element = cell1.element;

        EliminateCell(cell1, ElimSource.Undefined, true, jamCell);
        StartSideEliminate();

        if (GameConfig.HOP_TYPE == 0)
        {
            _commander.AddCommand(new ElimStripedCmd(element), 0, false);
        }
    }

    /// <summary>
    /// The cross bomb blasts as a power-2 square after its swap matches are eliminated.
    /// </summary>
    private void EliminateCrossAndNormal(CellModel cell1, CellModel cell2, SwapablePair pair)
    {
        List<MatchInfo> matchInfos = new List<MatchInfo>();
        if (pair.activeMatchInfo != null)
        {
            matchInfos.Add(pair.activeMatchInfo);
        }
        if (pair.passiveMatchInfo != null)
        {
            matchInfos.Add(pair.passiveMatchInfo);
        }
        ModelBinder.OnPropChanged(ModelPropKey.OnSwitchMatch.ToString(), matchInfos);
        EliminateMatches(matchInfos);

        CellModel jamCell = hasJamInCells(cell1, cell2);

        ElementModel element = cell1.element;

        EliminateCell(cell1, ElimSource.Undefined, true, jamCell);
        StartSideEliminate();

        _commander.AddCommand(new ElimSquareNoColorCmd(element, 2), 0, false);
    }

    /// <summary>
    /// The fish takes the other special in: two fish that carry a striped or square bomb, or five
    /// plain fish with another fish (ElimFishOtherCmd).
    /// </summary>
    private void EliminateFishAndOther(CellModel fishCell, CellModel otherCell)
    {
        CellModel jamCell = hasJamInCells(fishCell, otherCell);

        ElementModel fish = fishCell.element;
        ElementModel other = otherCell.element;

        EliminateCell(fishCell, ElimSource.Undefined, true, jamCell);
        EliminateCell(otherCell, ElimSource.Undefined, true, jamCell);
        StartSideEliminate();

        _commander.AddCommand(new ElimFishOtherCmd(fish, other, _sharedFishFinders), 0, false);
    }

    /// <summary>
    /// A tapped bomb fires like an eliminated one. It costs a move, counts as this round's swap,
    /// and starts a round. Cells without a triggerable bomb return false.
    /// </summary>
    public bool TriggerBombByClick(CellModel cell)
    {
        if (cell == null)
        {
            return false;
        }
        if (!cell.HasTriggerableBomb())
        {
            return false;
        }

        CellModel jamCell = hasJamInCells(cell);
        ElementModel element = cell.element;
        BombType type = (BombType)element.subType;

        EliminateCell(cell, ElimSource.Undefined, false, jamCell);
        StartSideEliminate();

        _level.moves--;
        _roundInfo.isSwapDoneThisRound = true;
        isStable = false;

        return true;
    }

    /// <summary>
    /// Removes the obstacle from the cell before marking it dead, so the cell is free at once and
    /// only the disappear animation remains queued.
    /// </summary>
    private void ObstacleDisappear(CellModel cellModel)
    {
        if (cellModel == null) return;
        ObstacleModel obstacle = cellModel.obstacle;
        cellModel.RemoveObstacle();
        if (obstacle != null)
        {
            obstacle.hp = 0;
            _commander.AddCommand(new ObstacleDisappearCmd(obstacle), 0, false);
        }
    }

    /// <summary>
    /// Removes the element at once and queues a plain elimination with target index -1, so it
    /// counts toward no target.
    /// </summary>
    public void ElementDisappear(CellModel cellModel)
    {
        if (cellModel == null) return;
        ElementModel element = cellModel.element;

        cellModel.RemoveElement();
        if (element != null)
        {
            element.hp = 0;
            _commander.AddCommand(new ElimElementCmd(element, -1), 0, false);
        }
    }

    /// <summary>
    /// Every flagged source must be allowed: Match needs isElimByMatchElimDown; Bomb, FireWork or
    /// Umbrella need isElimByBomb; Side needs isSideElimByMatch. Sources with none of these flags
    /// always break the obstacle.
    /// </summary>
    private bool CanBreakObstacle(ElimSource source, ObstacleModel obstacleModel)
    {
        if (source.Has(ElimSource.Match))
        {
            if (!obstacleModel.isElimByMatchElimDown)
            {
                return false;
            }
        }

        if (source.Has(ElimSource.Bomb) || source.Has(ElimSource.FireWork) || source.Has(ElimSource.Umbrella))
        {
            if (!obstacleModel.isElimByBomb)
            {
                return false;
            }
        }

        if (source.Has(ElimSource.Side))
        {
            if (!obstacleModel.isSideElimByMatch)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Dead obstacles are skipped. After the break, a pretzel that just died on a road node
    /// notifies the fairy. It counts toward a target only while one remains, otherwise the command
    /// gets index -1. It always returns 0.
    /// </summary>
    private int BreakObstacle(ObstacleModel obstacle, bool isCollect = true)
    {
        CellModel cell = _grid.GetCellAt(obstacle.row, obstacle.col);

        if (obstacle.isDead)
        {
            return 0;
        }

        cell.BreakObstacle();
        if (cell.HasRoadNode() && obstacle.isDead)
        {
            if (obstacle.type == ObstacleType.Pretzel)
            {
                CheckFairy();
            }
        }

        int factTargetIdx = -1;
        if (isCollect)
        {
            if (_level.CheckThenGetRemainNumOfTarget(ItemType.Obstacle, (int)obstacle.type, ElementColor.None) > 0)
            {
                factTargetIdx = _level.TryAddElimItemToTargets(ItemType.Obstacle, (int)obstacle.type, ElementColor.None);
            }
        }

        _commander.AddCommand(new BreakObstacleCmd(obstacle, factTargetIdx), 0, false);
        return 0;
    }

    void CheckFairy()
    {
        ElementFairy fairy = LevelController.Current.currGridView.GetShip();

        if (fairy == null)
        {
            return;
        }

        fairy.OnRoadCleaned();
    }

    /// <summary>
    /// An element eliminable by fireworks always accepts a firework hit. Otherwise bomb-type
    /// sources need isElimByBomb. Side hits also need a lock of the same colour, or an umbrella
    /// still collecting that colour, and then data must be non-null.
    /// </summary>
    private bool CanEliminateElement(ElimSource source, ElementModel model, SideElimData data = null)
    {
        if (model.isElimByFireWork && source.Has(ElimSource.FireWork))
        {
            return true;
        }

        if (source.Has(ElimSource.Bomb) || source.Has(ElimSource.FireWork) || source.Has(ElimSource.Umbrella))
        {
            if (!model.isElimByBomb)
            {
                return false;
            }
        }

        if (source.Has(ElimSource.Side))
        {
            if (!model.isSideElimByMatch)
            {
                return false;
            }

            // 锁的颜色不一样
            if (model.type == ElementType.Lock && model.color != data.color)
            {
                return false;
            }

            // 伞的颜色不同
            if (model.type == ElementType.Umbrella && !(model.umbrellaColorsToGet.Contains(data.color)))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Eliminates one element hit from source and returns extra score. It damages the element and
    /// decides whether it can be collected. For each cell it covers, it gathers additions, spreads
    /// jam, touches mice and gathers side neighbours. It then counts targets, queues its effect
    /// command unless silent, crushes additions, queues side eliminations and runs death side
    /// effects.
    /// </summary>
    private int EliminateElement(CellModel cellmodel, ElementModel element, CellModel jamSourceCell, bool elimSilently, ElimSource source, SideElimData sideElimInfo = null)
    {
        bool isByMatch = source.Has(ElimSource.Match);
        bool isByColorBomb = source.Has(ElimSource.ColorBomb);
        bool isBySpoon = source.Has(ElimSource.Spoon);
        bool isLawnMowerrElim = source.Has(ElimSource.Lawnmower);
        if (element.isDead)
        {
            return 0;
        }

        if (!element.notElim)
        {
            element.Eliminate();
        }

        // A square bomb is treated as dead even if Eliminate() left it hp, so its cells and
        // additions are released with the blast.
        bool isDead = (element.isDead || element.isSquareBomb);

        // 返回给引擎要加多少分

        int score = 0;
        bool collectable = true; // 能不能直接被收集

        // Multi-hit types are collected only when the hit kills them. Lamps and telephones check
        // real death, so square-bomb death does not apply. Lawnmowers are never collected here. A
        // train carriage counts only when it is the train head.
        switch (element.type)
        {
            // Defence
            case ElementType.Stone:
                element.isSideElimByMatch = true;
                break;
            case ElementType.Umbrella:
            case ElementType.Table:
            case ElementType.CuckooClock:
            case ElementType.Door:
            case ElementType.Statue:
            case ElementType.Button:
            case ElementType.Alternater:
            case ElementType.FireWork:
                collectable = isDead;
                break;
            case ElementType.Lamp:
            case ElementType.Telephone:
                collectable = element.isDead;
                break;
            case ElementType.Lawnmower:
                collectable = false;
                break;
            case ElementType.TrainCarriage:
                collectable = grid.trainModel.GetTrainHead() == element;
                break;
        }
        if (!isByMatch || ((element.isFlyMob && isDead)))
        {
            AddScore(score);
            score = 0;
        }
        HashSet<AdditionModel> additions = new HashSet<AdditionModel>();
        HashSet<CellModel> sideElimCells = new HashSet<CellModel>();
        GridRange range = element.range;
        bool hasRoadNode = false;
        for (int i = range.minRow; i <= range.maxRow; ++i)
        {
            for (int j = range.minCol; j <= range.maxCol; ++j)
            {
                CellModel cell = _grid.GetCellAt(i, j);
                if (element != cell.element)
                {
                    continue;
                }

                cell.OnEliminateElement();

                hasRoadNode = hasRoadNode || cell.HasRoadNode();

                if (isDead || isBySpoon || isLawnMowerrElim)
                {
                    bool addAddition = true;
                    // Spoon and lawnmower hits take only the addition under the hit cell. Other
                    // deadly hits take additions under every cell the element covers.
                    if (isBySpoon || isLawnMowerrElim)  //其他的爆炸可以打掉
                    {
                        addAddition = cellmodel.row == i && cellmodel.col == j;
                    }
                    if (addAddition && cell.HasAddition())
                    {
                        if (!additions.Contains(cell.addition))
                        {
                            additions.Add(cell.addition);
                        }
                    }
                }

                if (isDead && jamSourceCell != null && jamSourceCell.hasJam && element.isMatchElement)
                {
                    if (!cell.hasJam)
                    {
                        SprawlJam(cell, 0);
                    }
                }

                if (cell.HasCollection()) //老鼠
                {
                    if (cell.collectionModel.type == CollectionType.Mice)
                    {
                        _miceHelper.MouseTouched(new MouseModel(cell.collectionModel, cell), isBySpoon);
                    }
                }

                // Only side neighbours outside the element's own range are gathered, so a
                // multi-cell element does not side-hit itself.
                if ((element.isMatchElement || element.isColorBomb))
                {
                    UnityEngine.Vector2[] _SIDE_DIRECTIONS_ = SIDE_DIRECTIONS;
                    for (int m = 0, len = _SIDE_DIRECTIONS_.Length; m < len; m++)
                    {
                        int row = (int)(_SIDE_DIRECTIONS_[m].y) + cell.row;
                        int col = (int)(_SIDE_DIRECTIONS_[m].x) + cell.col;
                        if (!range.Contains(row, col))
                        {
                            CellModel sideElimCell = _grid.GetActiveCellAt(row, col);
                            if (sideElimCell != null && !sideElimCells.Contains(sideElimCell))
                            {
                                sideElimCells.Add(sideElimCell);
                            }
                        }
                    }
                }
            }
        }

        int factTargetIdx = -1;
        if (collectable)
        {
            var v_element = LevelController.Current.currGridView.GetElement(element);
            if (v_element != null && element.isMarkedJelly && v_element is ElementMarkedJelly)
            {
                ElementMarkedJelly mark = v_element as ElementMarkedJelly;
                if (mark != null)
                {
                    mark.TryCollectOriginal();
                }
            }

            // Umbrellas and lawnmowers count toward targets without the collect animation, which
            // plays for every other collected type.
            bool noCollect = true;
            if (element.type == ElementType.Umbrella || element.type == ElementType.Lawnmower)
            {
                noCollect = false;
            }

            if (_level.CheckThenGetRemainNumOfTarget(ItemType.Element, (int)element.type, element.color) > 0)
            {
                factTargetIdx = _level.TryAddElimItemToTargets(ItemType.Element, (int)element.type, element.color);
                if (noCollect)
                {
                    v_element.ShowCollectAnim(factTargetIdx);
                }
            }
        }

        if (!elimSilently)
        {
            float delayTime = 0;
            BaseCommand specialEffectCmd = null;

            switch (element.type)
            {
                case ElementType.Lock:
                    specialEffectCmd = new ElimLockCmd(element, factTargetIdx);
                    break;
                case ElementType.Bomb:
                    BombType type = (BombType)element.subType;
                    if (element.color == ElementColor.MagicMirror)
                    {
                        specialEffectCmd = new ElimStripedCmd(element);
                    }
                    else if (type == BombType.Horizontal || type == BombType.Vertical)
                    {
                        specialEffectCmd = new ElimStripedCmd(element);
                    }
                    else if (type == BombType.Square)
                    {
                        // The square blast follows GameConfig.HOP_TYPE like the swap combos. A 2x2
                        // big bomb blasts only at 0 hp and otherwise just redraws.
                        if (GameConfig.HOP_TYPE == 0)
                        {
                            specialEffectCmd = new ElimSquareNoColorCmd(element, 1);
                        }
                        else if (GameConfig.HOP_TYPE == 1)
                        {
                            specialEffectCmd = new ElimSquareCmd(element, 1);
                        }
                    }
                    else if (type == BombType.Color)
                    {
                        specialEffectCmd = new ElimColorCmd(element);
                    }
                    else if (type == BombType.Cross)
                    {
                        specialEffectCmd = new ElimSquareNoColorCmd(element, 2);
                    }
                    else if (type == BombType.BigBomb2x2)
                    {
                        if (element.hp == 0)
                        {
                            specialEffectCmd = new ElimColorColorCmd(element);
                        }
                        else
                        {
                            Element elementView = LevelController.Current.currGridView.GetElement(element);
                            elementView.UpdateView();
                        }
                    }
                    _roundInfo.isAnyBombExploded = true;
                    break;
                case ElementType.FireWork:
                    specialEffectCmd = new ElimFireWorkCmd(element, factTargetIdx, _sharedFireWorkFinders);
                    break;
                case ElementType.Fish:
                    specialEffectCmd = new ElimFishCmd(element, _sharedFishFinders);
                    break;
                case ElementType.AddStep:
                    specialEffectCmd = new ElimAddStepElemCmd(element);
                    break;
                case ElementType.Button:
                    specialEffectCmd = new ElimButtonElemCmd(element, factTargetIdx);
                    break;
                case ElementType.EndlessWell:
                    specialEffectCmd = new ElimEndlessWallCmd(element);
                    break;
                case ElementType.Alternater:
                    specialEffectCmd = new ElimAlternatorCmd(element, factTargetIdx);
                    break;
                case ElementType.Lamp:
                    specialEffectCmd = new ElimLampCmd(element);
                    break;
                case ElementType.Umbrella:

                    // Decides the colour passed to the umbrella's command. A side hit uses the
                    // source colour. A firework hit picks a colour from the umbrella's remaining
                    // set. Other hits pass None.
                    ElementColor color = ElementColor.None;

                    // 情况一: 伞横向被干掉
                    if (sideElimInfo != null)
                    {
                        color = sideElimInfo.color;
                        EffectController.Current.UmbrellaSideElimParticleFly(new Vector2(sideElimInfo.pos.col, sideElimInfo.pos.row),
                                                                                   new Vector2(element.col + 0.5f, element.row + 0.5f),
                                                                                   sideElimInfo.color);
                    }
                    // 情况二: 其他方式消除伞
                    else
                    {
                        if (source.Has(ElimSource.FireWork) && element.umbrellaColorsToGet.Count > 0)
                        {
                            int randSerial = UnityEngine.Random.Range(0, element.umbrellaColorsToGet.Count - 1);
                            int temp = 0;
                            foreach (ElementColor tempColor in element.umbrellaColorsToGet)
                            {
                                if (temp == randSerial)
                                {
                                    color = tempColor;
                                    break;
                                }
                                temp++;
                            }
                        }

                        EffectController.Current.UmbrellaSideElimParticleFly(new Vector2(element.col, element.row),
                                                                                new Vector2(element.col + 0.5f, element.row + 0.5f),
                                                                                color);
                    }

                    specialEffectCmd = new ElimUmbrellaCmd(element, color, factTargetIdx);
                    break;
                case ElementType.Lawnmower:
					break;
                case ElementType.Key:
                    _commander.AddCommand(new ElimKeyCmd(element), 0, false);
                    break;
                case ElementType.TrainTicket:
                    _commander.AddCommand(new ElimTicketCmd(element), 0, false);
                    break;
                case ElementType.RedCarpetRolls:
                    _commander.AddCommand(new ElimRedCarpetRollsCmd(element), 0, false);
                    break;
				default:
					specialEffectCmd = new ElimElementCmd(element, factTargetIdx);
					break;
            }

            if (specialEffectCmd != null)
            {
                _commander.AddCommand(specialEffectCmd, delayTime, false);
            }
        }

        foreach (var item in additions)
        {
            if (item.isElimOnUpDead)
            {
                // An addition that dies with the element above it is crushed when the element is a
                // match element, a side-eliminable element on an addition that allows side hits
                // from above, or a bomb. Spoon and lawnmower hits always crush it.
                if (element.isMatchElement ||
                   (element.isSideElimByMatch && item.isElimBySideElimUp) ||
                   (element.isBomb || isBySpoon || isLawnMowerrElim))
                {
                    int score1 = CrushAddition(item);
                    AddScore(score1);
                    score += score1;
                }
            }
        }

        if (sideElimCells.Count > 0)
        {
            HashSet<CellModel>.Enumerator it = sideElimCells.GetEnumerator();
            CellModel nextCell;

            // All neighbours gathered for this element share one record of its colour and
            // position.
            SideElimData eliminatedElemData = new SideElimData(element.color, element.position);

            while (it.MoveNext())
            {
                nextCell = it.Current;
                bool canSideElim = false;
				// Matches and colour bombs test the neighbour's isSideElimByMatch. All other
				// sources test isSideElimByPoint.
				if (isByMatch || isByColorBomb)
				{
					canSideElim = nextCell.isSideElimByMatch;
				}
                else
                {
                    canSideElim = nextCell.isSideElimByPoint;
                }

                if (canSideElim && !_currCheckMatchCells.Contains(nextCell))
                {
                    // A neighbour already queued is added again only when its element allows
                    // several side hits, so it can be hit once per adjacent elimination.
                    if (!_sideElimCells.Contains(nextCell) || (nextCell.element != null && nextCell.element.allowMultiSideElim))
                    {
                        _sideElimCells.Add(it.Current);
                        CellModel cell = grid.GetCellAt(element.position);
                        _sideElimSourceData.Add(eliminatedElemData);
                    }
                }
            }
        }

		// other items need to do something when being eliminated
		if (isDead)
		{
            Grid gridView = LevelController.Current.currGridView;
            // During the jamming-time finale, each bomb that dies flies its configured cash reward
            // from a position scaled by 1.14.
            if (LevelController.Current.PlayStep == LevelPlayStep.JammingTime && element.type == ElementType.Bomb)
            {
                int score2 = LevelSetConfig.Current.GetBombReward(element.subType);
                _commander.AddCommand(new FlyingCashCmd(score2, 1.14f * new Vector3(element.col, element.row, 0)), 0, false);
            }
            else if (element.type == ElementType.HoneyJar)
            {
                _commander.AddCommand(new SplashHoneyCmd(element), 0, false);
            }
            else if (element.type == ElementType.CottonCandy)
            {
                _roundInfo.isCottonEliminated = true;
                LevelController.Current.currGridView.UpdateCornerItemViews(new GridRange(element.row, element.col, 1, 1));
            }
            else if (element.type == ElementType.WaterPot)
            {
                LevelController.Current.level.currentGrid.water.SetWaterOffset(-1);
            }
            else if (element.IsJellyOrMarkedJelly)
            {
                // Dead jellies and marked jellies raise the combo count, are shown as collected,
                // and feed a lawnmower of their colour if one exists.
                _comboElimCount++;
                LevelController.Current.currGridView.CollectNormalElement(element.color);

                AddCollectJellyForLawnmoverCmd(element);
            }
            else if (element.isAntiqueBox)
            {
                CellModel cell = _grid.GetCellAt(element.row, element.col);

                if (cell.HasCollection() && cell.collectionModel.type == CollectionType.Antique)
                {
                    cell.ReleaseCollection();
                }
            }
            else if (element.type == ElementType.Lawnmower)
            {
                _commander.AddCommand(new TriggerLawnmowerCmd(element), 0, false);
            }

            if (hasRoadNode)
            {
                if (element.isCottonCandy || element.isWaffle)
                {
                    CheckFairy();
                }
            }
        }

        return score;
    }

    public void ElimElementKey(Element key)
    {
        _commander.AddCommand(new ElimKeyCmd(key.element), 0, false);
    }

    public void ElimTrainTicket(Element ticket)
    {
        _commander.AddCommand(new ElimTicketCmd(ticket.element), 0, false);
    }


    /// <summary>
    /// A jelly or marked jelly of a colour that has a lawnmower on the current grid queues a feed
    /// command for that lawnmower.
    /// </summary>
    public void AddCollectJellyForLawnmoverCmd(ElementModel element)
    {
        if (element != null && element.IsJellyOrMarkedJelly)
        {
            ElementModel lawnmower = _level.currentGrid.GetLawnmower(element.color);
            if (lawnmower != null)
            {
                _commander.AddCommand(new CollectJellyForLawnmower(element, lawnmower), 0, false);
            }
        }
    }

    /// <summary>
    /// Dead additions are ignored, and an ice layer on a fill cell ignores the hit. A crushed
    /// addition on a road node notifies the fairy. It counts toward a target only while one
    /// remains. It always returns 0.
    /// </summary>
    private int CrushAddition(AdditionModel addition, bool isCollect = true)
    {
        CellModel cell = _grid.GetCellAt(addition.row, addition.col);

        if (addition.isDead)
        {
            return 0;
        }

        if (addition.IsIceLayer && cell.isFill)
        {
            return 0;
        }

        cell.CrushAddition();

        if (cell.HasRoadNode() && addition.isDead)
        {
            CheckFairy();
        }

        int factTargetIdx = -1;

        if (isCollect)
        {
            if (_level.CheckThenGetRemainNumOfTarget(ItemType.Addition, (int)addition.type, ElementColor.None) > 0)
            {
                factTargetIdx = _level.TryAddElimItemToTargets(ItemType.Addition, (int)addition.type, ElementColor.None);
            }
        }

        _commander.AddCommand(new CrushAdditionCmd(addition, factTargetIdx), 0, false);
        return 0;
    }

    public void OnCleanCollectionModel(CollectionModel model)
    {
        _commander.AddCommand(new OnCollectionCleanedCmd(model), 0, true);
    }

    /// <summary>
    /// Registers a two-step shake on each active neighbour in sideDirs: out along the direction by
    /// magnitude, then back the same distance.
    /// </summary>
    public void TryAddSideShake(GridPosition startPos, Vector2[] sideDirs = null, float magnitude = 0.1f, float time = 0.2f)
    {
        if (sideDirs == null)
        {
            sideDirs = SIDE_DIRECTIONS;
        }

        for (int i = 0, len = sideDirs.Length; i < len; i++)
        {
            Vector2 d = sideDirs[i];

            CellModel cell = _grid.GetActiveCellAt(startPos.row + (int)d.y, startPos.col + (int)d.x);
            TryShakeElementOnCell(cell, new ElementShakeInfo(d * magnitude, time), new ElementShakeInfo(-d * magnitude, time));
        }
    }

    /// <summary>
    /// The first registration for a cell wins. Only cells that forbid receiving and have no
    /// obstacle are shaken.
    /// </summary>
    public void TryShakeElementOnCell(CellModel cell, params ElementShakeInfo[] shakeInfos)
    {
        if (cell != null && cell.isForbidReceive && !cell.HasObstacle() && !_sideShakeCells.ContainsKey(cell))
        {
            _sideShakeCells.Add(cell, shakeInfos);
        }
    }

    /// <summary>
    /// A static flag on SquareElementShakeCmd allows only one square shake at a time.
    /// </summary>
    public void PlayShakeSquareEffect(GridPosition pos)
    {
        if (SquareElementShakeCmd.isCommandActive == true)
        {
            return;
        }

        _commander.AddCommand(new SquareElementShakeCmd(pos), 0, false);
    }

    /// <summary>
    /// Plays and clears every registered shake. Umbrellas and tables play their hit animation when
    /// the first shake step moves them, and every movable, living, resting element shakes.
    /// </summary>
    public void StartSideShake()
    {
        Dictionary<CellModel, ElementShakeInfo[]>.Enumerator it = _sideShakeCells.GetEnumerator();
        while (it.MoveNext())
        {
            ElementModel elem = it.Current.Key.element;
            if (elem != null && !elem.isDead)
            {
                if (elem.isUmbrella || elem.isTable) 
                {
                    //伞可以定点震动
                    if (it.Current.Value[0].direction.sqrMagnitude > 0.01f)
                    {
                        Element item = currGridView.GetElement(elem);
                        item.PlayAffectedAni();
                    }
                }
            }
            // 摇晃
            if (elem != null && elem.isMovable && !elem.isDead && !elem.isMoving)
            {
                Element item = currGridView.GetElement(elem);
                item.ShakeSlightly(it.Current.Value);
            }
        }
        _sideShakeCells.Clear();
    }

    /// <summary>
    /// Builds a text list of cells whose element's stored position differs from the cell's own
    /// position.
    /// </summary>
    public void PrintCellsWithBadElem()
    {
        string logOut = string.Empty;
        List<List<CellModel>> totalList = _grid.cells;
        for (int i = 0; i < totalList.Count; ++i)
        {
            List<CellModel> row = totalList[i];
            for (int j = 0; j < row.Count; ++j)
            {
                if (row[j] != null)
                {
                    if (row[j].element != null)
                    {
                        ElementModel elem = row[j].element;
                        if (elem.position != row[j].pos)
                        {
                            logOut += string.Format("-> Cell({0}, {1}) with bad elem({2}, {3})",
                                                    new object[]{
                                                row[j].row,
                                                row[j].col,
                                                elem.row,
                                                elem.col});
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refill pass. Generator queues first drop entries that have reached their generator, in
    /// order. Each tail is then walked up its prev chain, and every cell that allows receiving gets
    /// an element from its prev cell, a new element from its generator, or a place in the flank
    /// list. Flank cells are handled last.
    /// </summary>
    private void NewMoveElements()
    {
        // 先清除掉已经到达生成格子的移动命令
        Dictionary<CellModel, List<MoveElementCmd>>.Enumerator it = _newElems.GetEnumerator();
        while (it.MoveNext())
        {
            CellModel cell = it.Current.Key;
            List<MoveElementCmd> cmds = _newElems[cell];

            int count = cmds.Count;
            for (int i = 0; i < count; ++i)
            {
                if (cmds[0].isGenCellArrived)
                {
                    cmds.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }
        }

        int breakLoop = 0;

        if (_cellsWaitingForFlank.Count > 0)
        {
            _cellsWaitingForFlank.Clear();
        }

        List<CellModel> tails = _grid.tails;
        for (int i = 0; i < tails.Count; ++i)
        {
            CellModel nextCell = tails[i];
            CellModel prevCell = null;
            CellModel supCell = null;

            if (nextCell.isFill)
            {
                supCell = _grid.GetActiveCellByDirection(nextCell.row, nextCell.col, nextCell.direction);
            }

            while (nextCell != null && nextCell.enable)
            {
                // The 10000 limit counts steps across all tails together; when hit, an error is
                // logged and the current tail stops.
                if ((breakLoop++) > 10000)
                {
                    MTDebug.LogError("dead loop New Move Elements");
                    break;
                }

                MoveElementInfo info = null;
                prevCell = nextCell.prev;

                if (nextCell.isAllowReceive)
                {
                    if (info == null)
                    {
                        info = NewFindPrevMovableElement(nextCell, prevCell);                       
                    }
                    if (info != null)
                    {
                        Element elementView = null;
                        if (info.generatorCell != null)
                        {
                            elementView = CreateNewElementView(info);
                        }
                        else
                        {
                            // The source cell is reopened for refill as its element leaves, and
                            // the target is marked waiting so no second element is sent to it.
                            CellModel cell = _grid.GetCellAt(info.element.row, info.element.col);
                            cell.AllowToReceive();
                            elementView = currGridView.GetElement(info.element);
                        }

                        info.targetCell.WaitToReceive();
                        MoveElement(elementView, info);
                    }
                }

                supCell = nextCell;
                nextCell = prevCell;
            }
        }

        // find moves for elements in _waitForFlankList
        for (int i = 0; i < _cellsWaitingForFlank.Count; ++i)
        {
            CellModel _cell = _cellsWaitingForFlank[i];
            MoveElementInfo info = FindFlankElement(_cell);
            if (info != null)
            {
                CellModel cell = _grid.GetCellAt(info.element.row, info.element.col);
                cell.AllowToReceive();

                Element elementView = currGridView.GetElement(info.element);
                info.targetCell.WaitToReceive();
                MoveElement(elementView, info);
            }
        }
    }

    /// <summary>
    /// Without a prev cell, an unblocked generator spawns an element or the cell waits for a flank
    /// move. A prev cell already waiting means its incoming element will pass on later, so nothing
    /// is found. A blocked or border-cut prev sends the target to the flank list. A movable, alive,
    /// unlocked prev element moves in along the prev cell's direction.
    /// </summary>
    private MoveElementInfo NewFindPrevMovableElement(CellModel targetCell, CellModel prevCell)
    {
        MoveElementInfo info = null;

        CellModel cellFound = prevCell;
        if (cellFound == null)
        {
            CellModel cell = targetCell;
            if (cell.HasGenerator() && !_grid.IsBorderBlock(cell, false))
            {
                ElementModel generated = _level.GenerateOneElement(cell);
                if (generated != null)
                {
                    info = new MoveElementInfo(generated, targetCell, cell.direction, false); // no anim                               
                    info.generatorCell = cell;
                }
            }
            else
            {
                _cellsWaitingForFlank.Add(cell);
            }
        }
        else
        {
            if (cellFound.isWaitReceive)
            {
                return null;
            }

            if (cellFound.isBlockMove || _grid.IsBorderBlock(cellFound, targetCell))
            {
                _cellsWaitingForFlank.Add(targetCell);
            }
            else if (cellFound.moveable && !cellFound.element.isDead && !cellFound.isDropLocked)
            {
                info = new MoveElementInfo(cellFound.element, targetCell, cellFound.direction, false); // no anim                                        
            }
        }
        return info;
    }

    /// <summary>
    /// A heavy, movable, unlocked element in the next cell moves back into targetCell, against the
    /// target's direction.
    /// </summary>
    private MoveElementInfo NewFindNextMovableElement(CellModel targetCell, CellModel nextCell)
    {
        if (nextCell != null && nextCell.moveable && nextCell.element.isHeavy && !nextCell.isDropLocked)
        {
            MoveElementInfo info = new MoveElementInfo(nextCell.element, targetCell, targetCell.direction * -1, false); // no anim                   
            return info;
        }
        return null;
    }

    public void OnCameraMoveBegan()
    {
    }

    /// <summary>
    /// A mouse whose from and to cells are the same gets the move-back command instead of a move.
    /// </summary>
    public void StartMouseMoveCmd(MouseModel mouse)
    {
        if (mouse.fromCell == mouse.toCell)
        {
            _commander.AddCommand(new MouseMoveBackCmd(mouse, _miceHelper), 0, false);
        }
        else
        {
            _commander.AddCommand(new MouseMoveCmd(mouse, _miceHelper), 0, false);
        }
    }

    /// <summary>
    /// The mouse helper is updated every running frame before the commander's emptiness is checked.
    /// </summary>
    private void UpdateBeforeTemporaryStable()
    {
        if (_miceHelper != null)
        {
            _miceHelper.Update();
        }
    }

    /// <summary>
    /// Asks the current grid view to re-evaluate its road lights.
    /// </summary>
    private void CheckRoadLight()
    {
        Grid gridView = LevelController.Current.currGridView;
        gridView.CheckRoadLight();

    }
}
