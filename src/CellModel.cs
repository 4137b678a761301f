/*
 * Holds the state of one grid cell: its position, fall direction, receive mode and lock counters,
 * and the layers it can carry (addition, element, obstacle, conveyor, road node, dye rug, curtain,
 * collection). The constructor builds each layer from a CellConfig and sets the cell to Forbidden
 * when it starts with an element or obstacle. Static Verify methods wrap single predicates so they
 * can be passed as cell filters. The boolean properties combine the layers to decide whether the
 * cell can swap, match, move, be eliminated or take a prop. Receive mode switches between
 * Allowable, Waiting and Forbidden through the AllowToReceive, WaitToReceive and ForbidToReceive
 * calls, and RemoveElement and ResetCellReceiveModeOnStable recompute it from contents. Several
 * checks read Engine.Instance.round or LevelController.Current, so they need a live round and
 * level.
 */
using UnityEngine;
using System.Collections.Generic;

public class CellModel
{
    #region //	====== Verifier start ======
    /// <summary>
    /// Each verifier takes one cell and returns a single predicate, so it fits wherever a cell
    /// filter is expected. The cell passed in must be non-null.
    /// </summary>
    public static bool VerifySwapable(CellModel cell)
    {
        return cell.swapable;
    }

    public static bool VerifyMatchable(CellModel cell)
    {
        return cell.matchable;
    }

    public static bool VerifyMoveable(CellModel cell)
    {
        return cell.moveable;
    }

    public static bool VerifyEliminateable(CellModel cell)
    {
        return cell.eliminateable;
    }

    public static bool VerifySideEliminateable(CellModel cell)
    {
        return cell.sideEliminateable;
    }

    /// <summary>
    /// True only for an available cell with no obstacle whose element is a jelly of any color
    /// except Purple. The marked-jelly variant below differs only in testing isMarkedJelly.
    /// </summary>
    public static bool VerifySpawnPopcorn(CellModel cell)
    {
        return cell.available
            && cell.obstacle == null
            && cell.element != null
            && cell.element.isJelly
            && (cell.element.color != ElementColor.Purple);
    }

    public static bool VerifySpawnPopcornMarkedJelly(CellModel cell)
    {
        return cell.available
            && cell.obstacle == null
            && cell.element != null
            && cell.element.isMarkedJelly
            && (cell.element.color != ElementColor.Purple);
    }

    public static bool VerifyHasDyeRug(CellModel cell)
    {
        return cell.available
               && cell.dyeRug != null;
    }
    public static bool VerifyHasConveyor(CellModel cell)
    {
        return cell.available
               && cell.conveyor != null;
    }

    /// <summary>
    /// Delegates to CanBubbled, which also excludes a generator head that can break bubbles.
    /// </summary>
    public static bool VerifyBubbleWrapped(CellModel cell)
    {
        return cell.CanBubbled;
    }

    #endregion //=== Verifiers ===



    public int row;
    public int col;
    public int posWeight;
    public bool isShaft;
    public bool isExit;
    public bool hasSoundFlag;
    /// <summary>
    /// enable and isEnabled are independent flags: available reads enable, while isAvailable reads
    /// isEnabled. Both exclude shafts.
    /// </summary>
    public bool enable = true;
    public bool isEnabled = true;

    bool _isFill;
    MouseState _mouseState;
    CurtainModel _curtain;

    AdditionModel _addition;
    ElementModel _element;
    ObstacleModel _obstacle;
    public Conveyor _conveyor;
    RoadNodeModel _roadNodeModel;
    public DyeRug _dyeRug;

    /// <summary>
    /// Each counter is raised and lowered by the matching Add and Remove methods, and the cell
    /// counts as locked while its counter is above zero. Every Add therefore needs exactly one
    /// Remove, and a counter pushed below zero reads as unlocked.
    /// </summary>
    int _reciveLockCount = 0;
    int _dropLockCount = 0;

    public bool generatorEnable = false;

    /// <summary>
    /// -1 means no generator, which is what HasGenerator tests. The constructor copies any other
    /// config value.
    /// </summary>
    int _generatorId = -1;
    /// <summary>
    /// 0 means no teleporter. Positive ids mark a teleporter whose parity decides entry (odd) or
    /// exit (even).
    /// </summary>
    int _teleId = 0;

    public CellModel root = null;
    /// <summary>
    /// A null prev is one of the conditions CanBreakBubble requires.
    /// </summary>
    public CellModel prev = null;
    public CellModel next = null;
    public List<CellModel> sidePrevs = null;
    public bool matched;

    /// <summary>
    /// Both vectors start from the constructor's value. ChangeDirection only rewrites direction, so
    /// rawDirection keeps the starting direction unless it is assigned directly.
    /// </summary>
    public Vector2 rawDirection = Vector2.zero;
    public Vector2 direction = Vector2.zero;
    public bool couldBeCross = false;
    public int cameraTarget = 0;
    public int cameraMoveToId = 0;

    /// <summary>
    /// Starts as Allowable. The constructor switches it to Forbidden when the config places an
    /// element or obstacle.
    /// </summary>
    CellReceiveMode _mode = CellReceiveMode.Allowable;
    Vector2 _inDirection = Vector2.zero;

    bool _hasJam = false;

    CollectionModel _collectionModel;

    public CellModel(int row, int col, CellConfig conf)
    {
        this.row = row;
        this.col = col;
        this.isShaft = conf.isShaft;
        this.couldBeCross = false;
        this.isExit = conf.isExit;
        this._isFill = conf.isFill;
        this._hasJam = conf.hasJam;
        this.cameraMoveToId = conf.cameraMoveToId;
        this.cameraTarget = conf.cameraTarget;

        // The chained assignment gives both vectors the same value: zero for a shaft, Vector2.down
        // for any other cell.
        rawDirection =
            direction = isShaft ? Vector2.zero : Vector2.down;

        if (conf.addition != null)
        {
            // The addition is built by the factory, gets this cell as its cellModel, and takes the
            // cell's row and column.
            _addition = AdditionModel.Factory.Create(conf.addition);
            _addition.cellModel = this;
            _addition.SetPosition(row, col);
        }
        if (conf.element != null)
        {
            _element = new ElementModel(conf.element);
            _element.SetPosition(row, col);
           // A cell that starts occupied by an element, or by an obstacle below, begins in
           // Forbidden mode rather than Allowable.
           ForbidToReceive();
        }
        if (conf.obstacle != null)
        {
            _obstacle = new ObstacleModel(conf.obstacle);
            _obstacle.SetPosition(row, col);
            ForbidToReceive();
        }
        if (conf.conveyor != null)
        {
            _conveyor = new Conveyor(conf.conveyor);
            _conveyor.SetPosition(row, col);
        }
        if (conf.roadNode != null)
        {
            _roadNodeModel = new RoadNodeModel(conf.roadNode, cameraMoveToId);
            _roadNodeModel.SetPosition(row, col);
        }
        if (conf.dyeRug != null)
        {
            _dyeRug = new DyeRug(conf.dyeRug);
			_dyeRug.SetPosition(row, col);
        }
        if (conf.generatorId != -1)
        {
            _generatorId = conf.generatorId;
        }

        // Only positive ids are stored. Zero or negative config values leave _teleId at 0, meaning
        // no teleporter.
        if (conf.teleporterId > 0)
        {
            _teleId = conf.teleporterId;
        }

        if (conf.curtain != null)
        {
            // The curtain is created with this cell's row and column as its own position, which
            // isCellInCurtainLeftCornor compares against.
            _curtain = new CurtainModel(conf.curtain, row, col);
        }
    }

    public GridPosition pos
    {
        get { return new GridPosition(this.row, this.col); }
    }

    public bool isFill
    {
        get { return _isFill; }
        set { _isFill = value; }
    }

    public MouseState MouseState
    {
        get { return _mouseState; }
        set { _mouseState = value; }
    }

    // CURTAIN
    public bool HasCurtain
    {
        get { return _curtain != null; }
    }
    public bool isCellInCurtainLeftCornor
    {
        // True only for the cell whose row and column equal the curtain's stored position. Other
        // cells holding the same curtain object through the Curtain setter return false.
        get { return HasCurtain && _curtain.row == row && _curtain.col == col; }
    }
    public CurtainModel Curtain
    {
        get { return _curtain; }
        set { _curtain = value; }
    }

    public bool HasBackground
    {
        get
        {
            // A conveyor or a dye rug counts as background, and either one is enough.
            return this.conveyor != null || this.dyeRug != null;
        }
    }

    /// <summary>
    /// Unavailable cells and cells with no element, obstacle or addition refuse every prop. After
    /// that check Add5Moves is accepted everywhere, and any prop not handled below returns false.
    /// </summary>
    public bool CanUseProp(PropsType activeProp)
    {
        if (!this.available || this.isCompletelyEmpty)
        {
            return false;
        }

        if (activeProp == PropsType.Add5Moves)
        {
            return true;
        }

        if (activeProp == PropsType.Spoon)
        {
            // A closed curtain blocks the Spoon before any layer is consulted.
            if (this.HasCurtain && !this.Curtain.isOpen)
            {
                return false;
            }

            // When an obstacle is present it alone decides, so the element and addition beneath it
            // are never checked.
            if (_obstacle != null)
            {
                return _obstacle.CanUseProp(activeProp);
            }

            if (_element != null && _element.CanUseProp(activeProp))
            {
                return true;
            }

            if (_addition != null && _addition.CanUseProp(activeProp))
            {
                return true;
            }
            return false;
        }

        if (activeProp == PropsType.Cross)
        {
            if (this.element == null)
            {
                return false;
            }

            // This reads the cell-level isElimByMatch, which is false when an obstacle covers the
            // color. Cross and ColorBomb therefore need an uncovered, match-eliminable element
            // that is not a bomb.
            if (this.isElimByMatch && !this.element.isBomb)
            {
                return true;
            }
            return false;
        }
            
        if (activeProp == PropsType.ColorBomb)
        {
            if (this.element == null)
            {
                return false;
            }

            if (this.isElimByMatch && !this.element.isBomb)
            {
                return true;
            }
            return false;
        }

        return false;
    }


    public AdditionModel addition
    {
        get
        {
            return _addition;
        }
        // Setting null calls ReleaseCollection, which reaches into LevelController.Current.
        // Assigning a non-null addition does not call it.
        set
        {
            _addition = value;

            if (_addition == null)
            {
                ReleaseCollection(); // 移除掩盖物时移除设置的collection
            }
        }
    }

    public ElementModel element
    {
        get
        {
            return _element;
        }

        set
        {
            _element = value;
        }
    }

    public ObstacleModel obstacle
    {
        get
        {
            return _obstacle;
        }
        set
        {
            _obstacle = value;
        }
    }

    public bool isBlockConveyor
    {
        get
        {
            // If any one of the element, obstacle or addition blocks the conveyor, the whole cell
            // does.
            if ((HasElement() && _element.isBlockConveyor) || (HasObstacle() && _obstacle.isBlockConveyor))
            {
                return true;
            }

            if (_addition != null && _addition.isBlockConveyor)
            {
                return true;
            }

            return false;
        }
    }

    public bool Reverse
    {
        get
        {
            return _obstacle != null && _obstacle.isReverse;
        }
    }

    public bool HasBubble
    {
        get
        {
            return _obstacle != null && _obstacle.type == ObstacleType.Bubble;
        }
    }

    public bool HasMice
    {
        get
        {
            // True only when the attached collection is of the Mice type.
            return _collectionModel != null && _collectionModel.type == CollectionType.Mice;
        }
    }
    /// <summary>
    /// Requires an available cell that is not a bubble-breaking generator head, with no obstacle,
    /// and an element that is neither moving nor elimination-locked and accepts wrapping itself.
    /// </summary>
    public bool CanBubbled
    {
        get
        {
            return available
                   && !CanBreakBubble()
                   && _obstacle == null
                   && HasStableElement()
                   && _element.CanBubbleWrapped();
        }
    }

    public Conveyor conveyor
    {
        get { return _conveyor; }
        set { _conveyor = value; }
    }

    public RoadNodeModel roadNodeModel
    {
        get { return _roadNodeModel; }
        set { _roadNodeModel = value; }
    }

    public DyeRug dyeRug
    {
        get { return _dyeRug; }
        set { _dyeRug = value; }
    }

    public int generatorId
    {
        get { return _generatorId; }
    }

    public void AddOneRecieveLocker()
    {
        _reciveLockCount++;
    }

    public void AddOneDropLocker()
    {
        _dropLockCount++;
    }

    public void RemoveOneRecieveLocker()
    {
        _reciveLockCount--;
    }

    public void RemoveOneDropLocker()
    {
        _dropLockCount--;
    }

    /// <summary>
    /// Locked while at least one AddOneRecieveLocker call is still unmatched by a removal.
    /// </summary>
    public bool isReciveLocked
    {
        get { return _reciveLockCount > 0; }
    }

    public bool isDropLocked
    {
        get { return _dropLockCount > 0; }
    }

    public int teleporterId
    {
        get { return _teleId; }
    }

    public CellReceiveMode mode
    {
        get { return _mode; }
    }

    public Vector2 inDirection
    {
        get { return _inDirection; }
        set { _inDirection = value; }
    }

    void ForceToReplaceElement(int row, int col, ElementModel eModel)
    {
    }

    /// <summary>
    /// A shaft is never available, even when enable is true.
    /// </summary>
    public bool available
    {
        get { return enable && !isShaft; }
    }
    /**
     * Check if could be exchanged.
     */
    public bool swapable
    {
        get
        {
            // Under the ContainCellsUnderCurtains shuffle type, cells beneath closed curtains may
            // swap. Otherwise only cells with no curtain or an open one may swap. This reads the
            // global Engine.Instance.round.
            return available
                   && (this._obstacle == null || this._obstacle.isSwappable)
                   && this._element != null
                   && (this._element.isSwappable)
                   && (Engine.Instance.round.shuffleType == ShuffleType.ContainCellsUnderCurtains || this.HasCurtain == false || Curtain.isOpen == true);
        }
    }

    public bool explodeable
    {
        // Consults only the element. The isElimByBomb property further down checks the obstacle
        // first and falls back to the addition.
        get { return available && this._element != null && this._element.isElimByBomb; }
    }

    public bool matchable
    {
        get
        {
            // Ignores obstacles entirely; only the element has to be stable, not
            // elimination-locked, and eliminable by match. Compare isElimByMatch, which a
            // color-covering obstacle turns false.
            return available
                   && HasStableElement()
                   && !_element.isElimLocked
                   && _element.isElimByMatch
                   ;
        }
    }

    public bool moveable
    {
        get
        {
            // An element already in motion is not moveable again, and any obstacle present must
            // itself be movable.
            return available
                   && (_obstacle == null || _obstacle.isMovable)
                   && _element != null
                   && (_element.isMovable)
                   && !_element.isMoving;
        }
    }

    public bool eliminateable
    {
        get { return available && (_element != null && _element.isElimByMatch); }
    }


    public bool sideEliminateable
    {
        get { return available && (_element != null && _element.isSideElimByMatch); }
    }

    public bool isEmpty
    {
        // Requires availability, so shafts and disabled cells are never empty. Additions are
        // ignored here; isCompletelyEmpty adds that check.
        get { return available && (this._obstacle == null && this._element == null); }
    }

    public bool isCompletelyEmpty
    {
        get { return (this.isEmpty && this._addition == null); }
    }

    public bool isBlockMove
    {
        get
        {
            // Does not check availability. Any present obstacle or element that cannot move is
            // enough to block.
            return ((this._obstacle != null && this._obstacle.isMovable == false)
                    || (this._element != null && this._element.isMovable == false));
        }
    }
    public bool CanHoney
    {
        get
        {
            // The element rule reduces to: no element, or one that is not steady, or one that is
            // steady but movable or swappable. Any existing addition blocks honey, since Honey is
            // itself an AdditionType.
            return available
                   && ((element == null) ||
                   ( !element.isSteady || (element.isSteady && (element.isMovable || element.isSwappable))))
                   && addition == null;
        }
    }

    public bool hasJam
    {
        get { return _hasJam; }
        set { _hasJam = value; }
    }

    public bool CanJam
    {
        get
        {
            // Uses the same element rule as CanHoney, but an existing jam blocks instead of an
            // addition.
            return available
                   && ((element == null) ||
                       ( !element.isSteady || (element.isSteady && (element.isMovable || element.isSwappable))))
                   && !hasJam;
        }
    }
    public bool honeyJarTarget
    {
        // No obstacle, and the element is a bomb or a jelly or marked jelly. flyMobTarget below
        // applies the identical test, and neither checks availability.
        get { return (this._obstacle == null && this._element != null && (this._element.type == ElementType.Bomb || this._element.IsJellyOrMarkedJelly)); }
    }

    public bool flyMobTarget
    {
        get { return (this._obstacle == null && this._element != null && (this._element.type == ElementType.Bomb || this._element.IsJellyOrMarkedJelly)); ; }
    }

    public bool isCrushable
    {
        get { return available && this._addition != null; }
    }

    public bool isTeleporter
    {
        get { return this._teleId > 0; }
    }

    /// <summary>
    /// For example, id 3 gives 3 &amp; 1 == 1, so it is an entry, while id 4 is an exit. Id 0 is
    /// neither.
    /// </summary>
    public bool isInTeleporter
    {
        get { return this._teleId > 0 && (this._teleId & 1) == 1; }
    }

    public bool isOutTeleporter
    {
        get { return this._teleId > 0 && (this._teleId & 1) == 0; }
    }

    public bool CanShuffle()
    {
        // Only plain jelly elements without an obstacle can shuffle, under the same curtain rule
        // as swapable. Availability is not checked.
        return this._obstacle == null && this._element != null
               && this._element.isJelly
               && (Engine.Instance.round.shuffleType == ShuffleType.ContainCellsUnderCurtains
                   || this.HasCurtain == false || Curtain.isOpen == true);
    }

    public bool isAllowReceive
    {
        // Waiting or Forbidden mode, or any outstanding receive lock, makes the cell refuse
        // incoming elements.
        get { return _mode == CellReceiveMode.Allowable && !isReciveLocked; }
    }

    public bool isWaitReceive
    {
        get { return _mode == CellReceiveMode.Waiting; }
    }

    public bool isForbidReceive
    {
        get { return _mode == CellReceiveMode.Forbidden; }
    }

    public CollectionModel collectionModel
    {
        get
        {
            return _collectionModel;
        }
        set
        {
            _collectionModel = value;
        }
    }

    public bool HasCollection()
    {
        return _collectionModel != null;
    }

    public bool HasGenerator()
    {
        return _generatorId != -1;
    }

    public bool HasConveyor()
    {
        return _conveyor != null;
    }

    public bool HasRoadNode()
    {
        return _roadNodeModel != null;
    }
    public bool HasDyeRug()
    {
        return _dyeRug != null;
    }

    public void ChangeDirection(Vector2 newDir)
    {
        if (direction != newDir)
        {
            direction = newDir;
        }
    }

    public bool CanMatch(ElementType type, ElementColor color)
    {
        // Requires a matchable cell not already flagged matched, an element of exactly the given
        // color, and a color other than None. A matchable cell always has an element, so reading
        // _element is safe here.
        return this.matchable
               && !this.matched
               && this._element.color == color
               && color != ElementColor.None
            ;
    }

    public bool CanBreakBubble()
    {
        // Only the first cell of a chain (prev null) that has a generator with generatorEnable set
        // can break bubbles.
        return this.prev == null && this.HasGenerator() && this.generatorEnable;
    }

    public void AllowToReceive()
    {
        _mode = CellReceiveMode.Allowable;
    }

    public void WaitToReceive()
    {
        _mode = CellReceiveMode.Waiting;
    }

    public void ForbidToReceive()
    {
        _mode = CellReceiveMode.Forbidden;
    }

    /// <summary>
    /// Sets Forbidden whatever the previous mode was, including Waiting.
    /// </summary>
    public void AddElement(ElementModel element)
    {
        _element = element;
        // 保证生成位置是可接受的
        ForbidToReceive();
    }

    /// <summary>
    /// Unlike AddElement, this leaves the receive mode unchanged.
    /// </summary>
    public void AddObstacle(ObstacleModel obstacle)
    {
        _obstacle = obstacle;
    }
    /// <summary>
    /// Remove old element.
    /// </summary>
    public void RemoveElement()
    {
        // A Waiting mode is left as it is. Any other mode becomes Allowable and raises
        // hasSoundFlag.
        _element = null;

        if (!isWaitReceive)
        {
            AllowToReceive();
            hasSoundFlag = true;
        }
    }

    public void DestroyElement()
    {
        // On an empty cell this returns without touching the mode or hasSoundFlag.
        if (_element == null)
        {
            return;
        }

        RemoveElement();
    }

    public void ReplaceElement(ElementModel element)
    {
        // Swaps the element without touching the receive mode, unlike AddElement and
        // RemoveElement.
        this._element = element;
    }

    public void ReleaseCollection()
    {
        // The grid and level cleanup run on every call. Only an Antique collection is then removed
        // from the grid view, keyed "row_col" (for example "2_5" for row 2, column 5), and
        // detached from the cell.
        LevelController.Current.level.currentGrid.CleanAddition(this);
        LevelController.Current.CleanCollection();
        // Other collection types, such as Mice, stay attached to the cell.
        if (_collectionModel != null && _collectionModel.type == CollectionType.Antique)
        {
            LevelController.Current.currGridView.RemoveCollection(_collectionModel.row + "_" + _collectionModel.col);
            _collectionModel = null;
        }
    }

    public void ResetCellReceiveModeOnStable()
    {
        // Recomputes the mode from contents alone: Allowable when empty, Forbidden otherwise. Any
        // Waiting state is discarded, and the lock counters are untouched.
        _mode = CellReceiveMode.Allowable;
        if (obstacle != null || _element != null)
        {
            _mode = CellReceiveMode.Forbidden;
        }
    }

    public bool isAvailable
    {
        get { return isEnabled && !isShaft; }
    }

    /**
     * </summary>
     * Check if could be exchanged.
     * </summary>
     */
    public bool isSwappable
    {
        get
        {
            // Same rule as swapable, but availability comes from isEnabled instead of enable.
            return isAvailable
                   && (_obstacle == null || _obstacle.isSwappable)
                   && _element != null
                   && (_element.isSwappable)
                   && (Engine.Instance.round.shuffleType == ShuffleType.ContainCellsUnderCurtains || HasCurtain == false || Curtain.isOpen == true);
        }
    }

    public ElementColor showedColor
    {
        get
        {
            // A color-covering obstacle hides the element's color, so the cell reports None.
            if (_obstacle != null && obstacle.isCoverColor)
            {
                return ElementColor.None;
            }
            if (_element != null)
            {
                return _element.color;
            }

            return ElementColor.None;
        }
    }

    public ElementColor showedJellyColor
    {
        get
        {
            if (_obstacle != null && obstacle.isCoverColor)
            {
                return ElementColor.None;
            }
            // Elements that are not jelly or marked jelly report None, even when they have a
            // color.
            if (_element != null && (_element.IsJellyOrMarkedJelly))
            {
                return _element.color;
            }

            return ElementColor.None;
        }	
    }

    public bool isElimByMatch
    {
        get
        {
            if (_obstacle != null && obstacle.isCoverColor)
            {
                return false;
            }
            return _element != null && this._element.isElimByMatch;
        }
    }

    public bool isSideElimByPoint
    {
        get
        {
            // With an obstacle, either the obstacle's own flag counts, or, if it passes side
            // elimination down, the element's flag. The element is checked on its own only when
            // there is no obstacle.
            if (_obstacle != null)
            {
                if (_obstacle.isSideElimByPoint)
                    return true;

                if (_obstacle.isElimBySideElimDown && _element!=null && _element.isSideElimByPoint)
                    return true;
            }
            else if (_element != null && _element.isSideElimByPoint)
            {
                return true;
            }                

            return false;
        }
    }

    public bool isSideElimByMatch
    {
        get
        {
            if (_obstacle != null)
            {
                if (_obstacle.isSideElimByMatch)
                    return true;

                if (_obstacle.isElimBySideElimDown && _element!=null && _element.isSideElimByMatch)
                    return true;

                // A Container obstacle counts as side-eliminable by match whatever its flags say.
                if (_obstacle.type == ObstacleType.Container)
                    return true;

            }            
            else if (_element != null && _element.isSideElimByMatch)
            {
                return true;
            }                

            return false;
        }
    }

    public bool isBlockStripedBomb
    {
        get
        {
            // The obstacle decides when present, otherwise the element. Additions are not
            // consulted.
            if (_obstacle != null)
            {
                return _obstacle.isBlockStripedBomb;
            }
            if (_element != null)
            {
                return _element.isBlockStripedBomb;
            }
            return false;
        }
    }

    public bool isElimByBomb
    {
        get
        {
            // Precedence runs obstacle, then element, then addition. The first layer present
            // decides, even when its answer is false.
            if (_obstacle != null)
            {
                return _obstacle.isElimByBomb;
            }
            if (_element != null)
            {
                return _element.isElimByBomb;
            }
            if (_addition != null)
            {
                return _addition.isElimByBomb;
            }
            return false;
        }
    }

    public bool HasObstacle()
    {
        return _obstacle != null;
    }

    public bool HasChain()
    {
        return _obstacle != null && _obstacle.type == ObstacleType.Chain;
    }

    public bool HasElement()
    {
        return _element != null;
    }

    /// <summary>
    /// A ranged element stores its anchor's row and column. For example, with an element anchored
    /// at (2,3) that also covers (2,4), cell (2,4) returns true and cell (2,3) returns false.
    /// </summary>
    public bool HasBigElementCellAndNotAnchor()
    {
        if (!this.HasElement())
        {
            return false;
        }
        if (!this.element.isRanged)
        {
            return false;
        }

        if (this.element.row == this.row && this.element.col == this.col)
        {
            return false;
        }
        return true;
    }

	/// <summary>
	/// The complement of the method above for ranged elements: true only on the anchor cell itself.
	/// </summary>
	public bool IsBigElementCellAnchor()
	{
		if (!this.HasElement())
		{
			return false;
		}
		if (!this.element.isRanged)
		{
			return false;
		}

		if (this.element.row == this.row && this.element.col == this.col)
		{
			return true;
		}
		return false;
	}

    public bool HasStableElement()
    {
        // An element that is moving or elimination-locked is not stable, and most match and bubble
        // checks require stability.
        return _element != null && !_element.isMoving && !_element.isElimLocked;
    }

    public bool HasComplexElement()
    {
        if (_element != null && _element.isComplex)
        {
            return true;
        }
        return false;
    }

    public bool HasAddition()
    {
        return _addition != null;
    }

    public bool CanHideMice()
    {
        return _element != null
               && _element.type == ElementType.MiceBox
               && _element.hp > 0;
    }

    public bool CanHideNewMice()
    {
        // Adds to CanHideMice the requirements that no mice collection is already here and the
        // cell's mouse is not moving.
        return (_element != null) && _element.type == ElementType.MiceBox && _element.hp > 0 && !HasMice && _mouseState != MouseState.MouseMoving;
    }

    public void RemoveObstacle()
    {
        _obstacle = null;
    }

    /// <summary>
    /// Each call removes one hp and drops the obstacle once it is dead. The receive mode is not
    /// changed.
    /// </summary>
    public void BreakObstacle()
    {
        if (_obstacle != null)
        {
            _obstacle.hp--;
            if (_obstacle.isDead)
            {
                _obstacle = null;
            }
        }
    }

    /// <summary>
    /// Only a dead element is removed. The field is cleared before OnEliminate runs, so the cell
    /// already reads empty during that call. The receive mode is left unchanged, unlike in
    /// RemoveElement.
    /// </summary>
    public void OnEliminateElement()
    {
        if (_element != null && _element.isDead)			//	舍弃isEliminating判断，改用直接进行的判断
        {
            ElementModel element = _element;
            _element = null;
            element.OnEliminate();
            hasSoundFlag = true;
        }
    }

    /// <summary>
    /// Clears through the addition property, so ReleaseCollection runs when the addition dies.
    /// </summary>
    public void CrushAddition()
    {
        if (_addition != null)
        {
            _addition.hp--;
            if (_addition.isDead)
            {
                addition = null;
            }
        }
    }

    /// <summary>
    /// Returns the previous addition, or null. For the same type, hp is added: an existing Honey
    /// with hp 2 plus AddAddition(Honey, 1) reaches hp 3, and that same object is returned. For a
    /// different type, a new addition replaces the old one.
    /// </summary>
    public AdditionModel AddAddition(AdditionType type, int hp = 1)
    {
        AdditionModel oAddition = this._addition;
        if (oAddition == null || oAddition.type != type)
        {
            // Written to the field directly, so replacing the old addition does not trigger
            // ReleaseCollection.
            this._addition = AdditionModel.Factory.Create(type, hp);
            this._addition.SetPosition(this.row, this.col);
        }
        else
        {
            this._addition.hp += hp;
        }
        return oAddition;
    }

    /// <summary>
    /// Square bombs are left to CanDelayFormComplex, and gifts never form complexes here.
    /// </summary>
    public bool CanCellFormComplex()
    {
        return (CanElimateToDead() && !element.isSquareBomb && !element.isGift);
    }

    public bool CanDelayFormComplex()
    {
        return (CanElimateToDead() && element.isSquareBomb);
    }

    /// <summary>
    /// An element one hit from death, with no obstacle or one that lets elimination pass through.
    /// </summary>
    public bool CanElimateToDead()
    {
        return element != null && (element.hp == 1) && (obstacle == null || obstacle.isPassElim);
    }

    public bool HasTriggerableBomb()
    {
        if (!HasElement())
        {
            return false;
        }

        if (!this.element.isBomb)
        {
            return false;
        }

        //ignoring SuperBomb, otherwise infinite loop
        if (!this.element.isSquareBomb && !this.element.isCrossBomb && !this.element.isVerticalBomb && !this.element.isHorizontalBomb)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same direction is accepted outright. Otherwise the offset must equal the sum of the two
    /// directions, with x as column and y as row. For example, this cell at (4,3) with direction
    /// (1,0) and the other cell at (3,2) with direction (0,1): 4-3 == 0+1 and 3-2 == 1+0, so the
    /// result is true.
    /// </summary>
    public bool HasValidDirectionTobeSlideBy(CellModel cell)
    {
        //co-directional constraint
        if (cell.direction == direction)
    		return true;
    	
        //exchange check
        if (( row - cell.row == direction.y + cell.direction.y)
        	 && ( col - cell.col == direction.x + cell.direction.x ))
    		return true;
    	
    	return false;
    }

    public int weight
    {
        get
        {
            int weight = 0;
            if (element != null && element.isBomb)
            {
                // Bombs weigh ten times their subType (subType 3 gives 30). Every other cell
                // weighs 0.
                weight = element.subType * 10;
            }
            return weight;
        }
    }
}
