/*
 * Builds a level's runtime state from a LevelConfig and a seed id. The constructor picks one seed
 * config, keeps the non-empty targets, creates every grid and the element generators, and queues
 * the fly-mob colours still owed to their targets. During play, the moves, stars and score setters
 * push changes to ModelBinder and fire events. Eliminated or newly required items are routed to
 * the matching target, with some element types falling back to a ColorBall target. New elements
 * come from ItemGeneratorManager when the seed defines one, and otherwise from the GeneratorModel
 * list looked up by generator id. SetCurrentGrid must run before GenerateElement reads the grid,
 * and OnDestroy releases the generator manager.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class LevelModel {
    #region properties
    /// <summary>
    /// Id of level
    /// </summary>
    public int id;
    /// <summary>
    /// Random seed represents random colors in grid
    /// </summary>
    public int seedId;
    /// <summary>
    /// Whether to show direction hint for all elements
    /// </summary>
    public bool isShowDirection = false;
    /// <summary>
    /// Whether to keep bombs on the board while level toggles to next stage if this level has multi-stage grids.
    /// </summary>
    public bool keepBombsToNextBoard = false;
    /// <summary>
    /// List of targets that need to complete in this level
    /// </summary>
    public List<TargetModel> targets;
    /// <summary>
    /// List of grids. A level may have multi-stage boards. Grids are composed of cells
    /// </summary>
    public List<GridModel> grids;
    /// <summary>
    /// Props that can be used in current level
    /// </summary>
    public List<PropsType> _propsInLvList;

    /// <summary>
    /// _moves counts down as the player plays, while _originalMoves keeps the starting value.
    /// costMoves is the difference between them.
    /// </summary>
    private int _moves;
    private int _originalMoves;
    private int _stars;
    private int _score;

    public const string MOVES_LESSTHAN_CLOCK = "Moves_Lessthan_Clock";
    /// <summary>
    /// Latch that makes MOVES_LESSTHAN_CLOCK fire at most once per level instance.
    /// </summary>
    private bool _movesLessThanMaxClockCount = false;

    /// <summary>
    /// Stays null until SetCurrentGrid selects one of the grids.
    /// </summary>
    private GridModel _currGrid;
    /// <summary>
    /// Null when the seed config lists no generators. It is searched by generatorId in
    /// GenerateElement.
    /// </summary>
    private List<GeneratorModel> generators = null;
    /// <summary>
    /// If several generators are gift generators, the last one in the list wins.
    /// </summary>
    private GeneratorModel giftGenerator;

    // 配置中可用颜色的概率
    public LevelGenerateWeightModel levelGeneratorModels;
    /// <summary>
    /// When present, GenerateOneElement uses it instead of the GeneratorModel list.
    /// </summary>
    private ItemGeneratorManager _itemGeneratorManager;

    public FishTargetFinderModel fishTargetModel;

    // 配置中指定可用颜色的概率（如果设置了该配置，则在刷新时只出现该颜色，即使当前盘面颜色数小于3）
    public Dictionary<ElementColor, int> confUnmatchColors;

    // 这个表长度是 flyMobCount - 其实已经生成的flymob,针对每个初始数据，生成一个flymob
    private List<ElementColor> flyMobCreateList;
    #endregion

    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="LevelModel"/> class.
    /// </summary>
    /// <param name="conf">Conf.</param>
    /// <param name="seedId">Random seed id</param>
    public LevelModel(LevelConfig conf, int seedId = 0) {
        this.id = conf.id;
        this._moves = conf.moves;
        // Read through the property right after assignment, so it snapshots the configured move
        // count.
        this._originalMoves = this.moves;
        this._stars = 0;
        this._score = 0;
        this.isShowDirection = conf.isShowDirection;
        this.keepBombsToNextBoard = conf.keepBombsToNextBoard;

        this.targets = new List<TargetModel>(conf.targets.Count);
        // Targets of type None are skipped, so targets can be shorter than conf.targets and
        // indexes do not line up with the config.
        for (int i = 0, len = conf.targets.Count; i < len; ++i) {
            if (conf.targets [i].type == ItemType.None)
                continue;
            this.targets.Add(new TargetModel(conf.targets [i]));
        }
        _propsInLvList = conf._propInLvList;

        SeedConfig seedConf = null;
        // The loop has no break, so the last seed with a matching id wins. The stored seedId comes
        // from the chosen config, so asking for an id that is missing records the id of seeds[0].
        for (int i = 0, len = conf.seeds.Count; i < len; ++i) {
            if (conf.seeds [i].seedId == seedId) {
                seedConf = conf.seeds [i];
            }
        }
        if (seedConf == null) //若未配置seed或配置的seed不存在，则采用默认的seed[0]。
            seedConf = conf.seeds [0];

        this.seedId = seedConf.seedId;

        List<GridConfig> gconfs = seedConf.grids;
        this.grids = new List<GridModel>(gconfs.Count);

        // The weight model is also handed to the AI singleton, so colour generation elsewhere uses
        // the same weights.
        if (seedConf.levelGenerator != null) {
            levelGeneratorModels = new LevelGenerateWeightModel(seedConf.levelGenerator);
            AI.Instance.SetLevelGenerate(levelGeneratorModels);
        }

        for (int i = 0; i < gconfs.Count; ++i) {
            // The seed's random collection is assigned before ResetCellCollections runs on each
            // grid.
            GridModel grid = GridModel.Create(gconfs [i]);
            grid.SetRandomCollection(seedConf.collR);
            grid.ResetCellCollections();
            grids.Add(grid);
        }

        //init fish
        if (seedConf.fishTargetFinder != null) {
            this.fishTargetModel = new FishTargetFinderModel(seedConf.fishTargetFinder);
        }

        // init generators
        if (seedConf.itemGeneratorManager != null) {
            var generatorFactory = new ItemGeneratorFactory();
            // The factory receives the target list, so the manager is created only after targets
            // are built.
            _itemGeneratorManager = generatorFactory.CreateItemGeneratorManager(seedConf.itemGeneratorManager, targets);
        }
        // Stays null unless the seed has a non-empty weight table.
        if (seedConf.initUnmatchConf != null && seedConf.initUnmatchConf.colorWeights.Count > 0) {
            this.confUnmatchColors = seedConf.initUnmatchConf.colorWeights;
        }

        if (seedConf.generators != null) {
            this.generators = new List<GeneratorModel>();
            for (int i = 0; i < seedConf.generators.Count; i++) {
                GeneratorModel model = new GeneratorModel(seedConf.generators [i]);
                this.generators.Add(model);
                if (model.isGift()) {
                    this.giftGenerator = model;
                }
            }
        }

        //初始化flymob
        flyMobCreateList = new List<ElementColor>();

        // A dynamic target's requirement grows by the matching items already on every grid. For
        // example, 3 on grid 0 and 2 on grid 1 add 5.
        for (int i = 0; i < this.targets.Count; i++) {
            TargetModel target = this.targets [i];

            if (target.isDynamic) {
                for (int j = 0; j < this.grids.Count; j++) {
                    target.AddNumReq(this.CountTargetInGrid(target, this.grids [j]));
                }
            }
            //添加不合法的目标，目前只支持flymob
            if (target.type == ItemType.Element && target.subType == (int)ElementType.FlyMob) {
                MTDebug.LogError("[ChenHao]Flymob not support currently!");
                // Subtracts the fly mobs already placed on the grids from numReq, and queues one
                // entry of the target colour for each one still owed. For example, numReq 5 with 2
                // on the board queues 3. A result of zero or below queues nothing.
                int targetCount = target.numReq;
                for (int j = 0; j < this.grids.Count; j++) {
                    targetCount -= this.CountTargetInGrid(target, this.grids [j]);
                    if (targetCount == 0) {
                        break;
                    }
                }
                for (int z = 0; z < targetCount; z++) {
                    flyMobCreateList.Add(target.color);
                }
            }

        }

        // Shuffled so that CreateFlyMob hands out the queued colours in random order.
        flyMobCreateList.RandomShuffle();
    }

    public ItemGeneratorManager ItemGeneratorManager {
        get { return _itemGeneratorManager; }
    }

    public ElementColor CreateFlyMob() {
        ElementColor result = ElementColor.None;
        // Pops from the front of the queue. It returns None once the queue is empty, so each owed
        // fly mob is produced once.
        if (flyMobCreateList != null && flyMobCreateList.Count > 0) {
            result = flyMobCreateList[0];
            flyMobCreateList.RemoveAt(0);
        }
        return result;
    }
    #endregion

    #region properties
    public int moves {
        get{ return this._moves; }
        set {
            //最大可行走步数是99，非常靠谱；
            int newMoves = Mathf.Min (value, 99);
            if (_moves == newMoves)
                return;
            int old = _moves;
            _moves = newMoves;
            // The instant view update fires only on a decrease. ModelBinder is notified on any
            // change.
            if (old > _moves) {
                EventManager.ExecuteEvent<int> (LevelTopBar.LEVEL_MOVES_VIEW_UPDATE_INSTANT, _moves);
            }
            ModelBinder.OnPropChanged(ModelPropKey.LevelMoves.ToString(), this._moves);
            // Fires once when moves first drop below maxClockCountDownNumber. For example, with a
            // limit of 5, going from 6 to 4 fires the event and a later 3 does not. With the
            // default of -1, only moves below -1 would trigger it.
            if (this._moves < this.maxClockCountDownNumber && !this._movesLessThanMaxClockCount) {
                this._movesLessThanMaxClockCount = true;
                EventManager.ExecuteEvent(MOVES_LESSTHAN_CLOCK);
            }
        }
    }
    public int originalMoves {
        get{ return this._originalMoves; }
    }
    public int costMoves {
        // For example, 20 original moves with 12 left gives 8. It turns negative if moves are
        // raised above the original value.
        get{ return this._originalMoves - this._moves; }
    }
    public int stars
    {
        get{ return this._stars; }
        set
        {
            // Notifies ModelBinder only on a real change, the same pattern the score setter
            // follows.
            if (_stars == value)
                return;

            _stars = value;
            ModelBinder.OnPropChanged(ModelPropKey.LevelStars.ToString(), this._stars);
        }
    }
    public int score
    {
        get { return this._score; }
        set
        {
            if (_score == value)
                return;

            _score = value;
            ModelBinder.OnPropChanged(ModelPropKey.LevelScore.ToString(), this._score);
        }
    }

    public GridModel currentGrid {
        get { return this._currGrid; }
    }
    /// <summary>
    /// Determines whether a level is complete
    /// </summary>
    public bool isComplete {
        get {
            // True only when every target is complete and at least one exists. A level with no
            // targets is never complete.
            for (int i = 0; i < this.targets.Count; ++i) {
                if (!this.targets [i].isComplete)
                    return false;
            }
            return this.targets.Count != 0;
        }
    } 

    /// <summary>
    /// Also written into the subType of every Clock element produced through ItemGeneratorManager.
    /// </summary>
    public int maxClockCountDownNumber = -1;
    #endregion

    public void CheatWin() 
    {
        for (int index = 0; index < this.targets.Count; index++) {
            this.targets[index].SetCheatWin();
        }
    }

    public string GetRemainTargetStr() {
        // Appends each target's remaining count followed by a comma, so the result keeps a
        // trailing comma. For example, "3,0,". It is empty when there are no targets.
        string res = string.Empty;
        for (int index = 0; index < this.targets.Count; index++) {
            TargetModel target = this.targets[index];
            res += target.GetRemain() + ",";
        }
        return res;
    }

    public int GetRemainTargetClimberNum()
    {
        int res = 0;
        for (int index = 0; index < this.targets.Count; index++) {
            TargetModel target = this.targets[index];
			// Only element targets of the WeatherHelper type are counted toward this total.
			if(target.type == ItemType.Element && target.subType == (int)ElementType.WeatherHelper)
			{
				res+=target.GetRemainNum();
			}

        }
        return res;
    }

    public void AddExtraColors() {
        // Each generator adds an extra colour, and AverageColors below applies its own
        // per-generator step the same way.
        for (int index = 0; index < this.generators.Count; index++) {
            GeneratorModel g = this.generators[index];
            g.AddExtraCorlor();
        }
    }

    public void AverageColors() {
        for (int index = 0; index < this.generators.Count; index++) {
            GeneratorModel g = this.generators[index];
            g.AverageJellyColor();
        }
    }

    public void SetCurrentGrid(int index) {
        // An out-of-range index is ignored and leaves the current grid unchanged.
        if (index < 0 || index >= this.grids.Count)
            return;
        this._currGrid = this.grids [index];
    }

    public int GetTargetIndexByItem(ItemType type, int subType, ElementColor color = ElementColor.None) {
        // Returns the index of the first target that matches, or -1 when none does.
        for (int i = 0; i < this.targets.Count; i++) {
            TargetModel target = this.targets [i];
            if (target.EqualItem(type, subType, color))
                return i;
        }
        return -1;
    }

    public TargetModel GetTargetModelByItem(ItemType type, int subType, ElementColor color = ElementColor.None) {
        int hit = this.GetTargetIndexByItem(type, subType, color);
        if (hit < 0)
            return null;
        return this.targets [hit];
    }

    public int CheckThenGetRemainNumOfTarget(ItemType type, int subType, ElementColor color = ElementColor.None) {
        int hit = this.GetTargetIndexByItem(type, subType, color);

        // Flower, Marklin and Trebol elements with no direct target fall back to a ColorBall
        // target of the same colour.
        if (hit == -1 && type == ItemType.Element) {
            if (subType == (int)ElementType.Flower || subType == (int)ElementType.Marklin || subType == (int)ElementType.Trebol) {
                hit = this.GetTargetIndexByItem(type, (int)ElementType.ColorBall, color);
            }
        }

        if (hit > -1) {
            return this.targets [hit].GetRemainNum();
        }
        // -1 means no target, as distinct from a target with 0 remaining.
        return -1;
    }

    public int TryAddElimItemToTargets(ItemType type, int subType, ElementColor color = ElementColor.None) {
        
        int hit = this.GetTargetIndexByItem(type, subType, color);

        if (hit == -1 && type == ItemType.Element) {
            if (subType == (int)ElementType.Flower || subType == (int)ElementType.Marklin || subType == (int)ElementType.Trebol) {
                hit = this.GetTargetIndexByItem(type, (int)ElementType.ColorBall, color);
            }
        }
            
        // Credits one elimination to the matched target. The returned index is -1 when nothing
        // matched.
        if (hit != -1) {    
            this.targets [hit].AddNumElim( 1 );   
            // 记录日志                    
            Debug.Log("[ChenHao] Add Num Elim " + type + subType + color);     
        }
        return hit;
    }

    public bool TryAddReqItemToTargets(ItemType type, int subType, ElementColor color = ElementColor.None) {

        int hit = this.GetTargetIndexByItem(type, subType, color);
        // Only dynamic targets grow. A matching static target returns false without any change.
        if (hit != -1 && this.targets[hit].isDynamic) {
            this.targets[hit].AddNumReq(1);
            return true;
        }
        return false;
    }

    public bool TryReduceReqItemToTargets(ItemType type, int subType, ElementColor color = ElementColor.None) {
        
        int hit = this.GetTargetIndexByItem(type, subType, color);
            
        // The counterpart of TryAddReqItemToTargets: it lowers a dynamic target's requirement by
        // one.
        if (hit != -1 && this.targets[hit].isDynamic) {   
            this.targets[hit].AddNumReq(-1);
            return true;
        }
        return false;
    }
        

    /// <summary>
    /// Generates new element in the specified position. The type is determined by generatorId stored in the position
    /// </summary>
    /// <returns>Bore Position</returns>
    public ElementModel GenerateElement(GridPosition bornPos) {
        int row = bornPos.row;
        int col = bornPos.col;

        CellModel cell = this._currGrid.GetCellAt(row, col);
        // Requires a cell that has an enabled generator. The generator is then found by linear
        // search on generatorId, and a missing id logs an error and returns null.
        if ( cell != null && cell.HasGenerator() && cell.generatorEnable ) {
            int gid = cell.generatorId;
            GeneratorModel g = null;
            if (this.generators != null) {
                for (int i = 0; i < this.generators.Count; i++) {
                    if (this.generators [i].generatorId == gid) {
                        g = this.generators [i];
                        break;
                    }
                }
            }
            if (g != null)
                return g.GenerateElement();
            else
                MTDebug.LogError(string.Format("Generate error. gid:{0}, row:{1}, col:{2}", gid, row, col));
        }
        return null;
    }

    public ElementModel GenerateOneElement(CellModel gCell) {
        // Uses the generator manager whenever it exists, returning null for a disabled cell.
        // Without a manager it falls back to GenerateElement at the cell's position.
        if (_itemGeneratorManager != null) {
            if (gCell.generatorEnable) {
                var ele = _itemGeneratorManager.GenerateElementModel(gCell.generatorId, gCell.pos);
                if (ele != null && ele.type == ElementType.Clock) {
                    ele.subType = maxClockCountDownNumber;
                }
                return ele;
            }
            return null;
        }
        return GenerateElement(gCell.pos);
    }

    public void SetupGenerators(bool swapDone, bool startDone) {
        if (_itemGeneratorManager != null) {
            // A no-op when the seed defines no item generator manager.
            this._itemGeneratorManager.Setup(swapDone, startDone);
        }
    }

    /// <summary>
    /// Generates a gift element if exists a gift generator. And it returns null if there is not a gift generator.
    /// </summary>
    /// <returns>The gift element</returns>
    public ElementModel GenerateGiftElement() {
        // Logs the level id and returns null when no gift generator was configured.
        if (giftGenerator == null) {
            MTDebug.LogError("The gift generator is NULL. Lv: " + id);
            return null;
        }
        return giftGenerator.GenerateElement();
    }

    private void CheckColorForCells(GridModel grid) {
        GridRange range = grid.range;
        for (int row = range.minRow; row <= range.maxRow; ++row) {
            for (int col = range.minCol; col <= range.maxCol; ++col) {
                CellModel cell = grid.GetCellAt(row, col);
                // Visits only available cells whose element can be dyed and still has no colour.
                // Each of those gets a random colour from levelGeneratorModels.
                if (cell == null || !cell.available || cell.element == null || !cell.element.CanDyeing())
                    continue;

                if (cell.element.color == ElementColor.None) {
                    ElementColor c = this.levelGeneratorModels.CreateRandomColor();
                    cell.element.color = c;
                }                                   
            }
        }
    }

    private int CountTargetInGrid(TargetModel target, GridModel grid) {
        int count = 0;
        bool byHp = false;
        // Counts differ by target type. Collection targets count grid collections, and Jam targets
        // count cells where CanJam holds.
        if (target.type == ItemType.Collection) {
            List<CollectionModel> collections = grid.collections;
            for (int i = 0; i < collections.Count; i++) {
                count++;
            }
        } else if (target.type == ItemType.Element) {
            // Soil element targets sum the hp of matching elements instead of counting them, so
            // two soils with hp 3 count as 6.
            if (target.subType == (int)ElementType.Soil) {
                byHp = true;
            }
            for (int row = 0; row < grid.rowSpan; ++row) {
                for (int col = 0; col < grid.colSpan; ++col) {
                    CellModel cell = grid.GetCellAt(row, col);
                    if ( cell == null )
                        continue;
                    if (cell.element != null && target.subType == (int)cell.element.type && target.color == cell.element.color) {
                        // Big elements span several cells and are counted once, at their anchor
                        // cell.
                        if (cell.element.type == ElementType.Table
                            || cell.element.type == ElementType.Door
                            || cell.element.type == ElementType.Umbrella) {
                            if (cell.IsBigElementCellAnchor()) {
                                ++count;
                            }
                        } else if (cell.element.type == ElementType.TrainCarriage) {
                            count = 1;
                        } else {
                            count += byHp ? cell.element.hp : 1;
                        }
                    }
                }
            }
        } else if (target.type == ItemType.Addition) {
            // Soil additions sum hp the same way, and other addition types count one per cell.
            if (target.subType == (int)AdditionType.Soil) {
                byHp = true;
            }
            for (int row = 0; row < grid.rowSpan; ++row) {
                for (int col = 0; col < grid.colSpan; ++col) {
                    CellModel cell = grid.GetCellAt(row, col);
                    if (cell == null)
                        continue;
                    if (cell.addition != null && target.subType == (int)cell.addition.type) {
                        count += byHp ? cell.addition.hp : 1;
                    }
                }
            }
        } else if (target.type == ItemType.Obstacle) {
            for (int row = 0; row < grid.rowSpan; ++row) {
                for (int col = 0; col < grid.colSpan; ++col) {
                    CellModel cell = grid.GetCellAt(row, col);
                    if (cell == null)
                        continue;
                    if (cell.obstacle != null && target.subType == (int)cell.obstacle.type) {
                        count += byHp ? cell.obstacle.hp : 1;
                    }
                }
            }
        } else if ( target.type == ItemType.Jam )
        {
            for (int row = 0; row < grid.rowSpan; ++row) {
                for (int col = 0; col < grid.colSpan; ++col) {
                    CellModel cell = grid.GetCellAt(row, col);
                    if (cell == null)
                        continue;
                    if ( cell.CanJam ) {
                        count++;
                    }
                }
            }
        }
        return count;
    }

    public void OnDestroy() {
        if (_itemGeneratorManager != null) {
            // Lets the generator manager release whatever it holds when the level ends.
            _itemGeneratorManager.OnDestroy();
        }
    }
}
