/*
 * Runs one fish elimination as a command. After Start, the first Update finds the negative depart
 * counter, sets it to zero and calls GenerateFishes. GenerateFishes picks eligible cells, ranks
 * them through the TargetFinder list and launches one flying fish per chosen target. Each launch
 * raises _fishDepartCount and marks its target in the static fishMarkedCells table. Each arrival
 * lowers both, then either eliminates the cell or triggers a bar or square explosion, depending on
 * _fishBombType. When the counter is back at zero, a later Update calls Done.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex.Actions;
using Spine.Unity;

/* 产生小鱼 */
public class ElimFishCmd : BaseCommand {

	/// <summary>
	/// Added to the score of cells that no fish is heading to. It outweighs the finder values used
	/// here (900, 1000). So an unmarked cell with no finder match (2000) still ranks above a marked
	/// cell that a finder scores at 900 (900).
	/// </summary>
	private const int UNTOUCHED_CELL_BONUS = 2000;

	protected ElementModel _element;
	protected Element _elementView;
	protected Grid _gridView;
	private GridModel _gridModel;
	private CellModel _cell;
	/// <summary>
	/// Number of fish launched and not yet arrived. Start sets it to -99 so that the next Update
	/// generates fish instead of finishing.
	/// </summary>
	private int _fishDepartCount;
	/// <summary>
	/// Upper limit on fish to launch; 2 by default, and ElimFishOtherCmd can raise it to 5.
	/// </summary>
	protected int _fishNum;
	/// <summary>
	/// With None, each fish eliminates its target cell. With Horizontal, Vertical or Square, the
	/// fish triggers that explosion instead and targets are re-picked by position.
	/// </summary>
	protected BombType _fishBombType;

	/// <summary>
	/// Set in GenerateFishes before GetTargetCellsSortedByPriority reads it as the target count for
	/// GetCellsByPosCheck, so that order of steps must be kept.
	/// </summary>
	private int _actualFlyCount;
    private List<TargetFinder> _targetFinders;

	/// <summary>
	/// Shared by every instance. The value counts how many fish are in flight toward the cell. An
	/// entry is removed when arrivals bring it to zero, or by ClearFishMarkedCells.
	/// </summary>
	protected static Dictionary<CellModel, int> fishMarkedCells = new Dictionary<CellModel, int>(); //标志组小鱼走向的目标格子
	/// <summary>
	/// Fish objects still in flight. UpdateFlyViewAlpha fades them near the board border, and each
	/// one is removed in its arrival callback.
	/// </summary>
	private List<GameObject> flyViews;

	/// <summary>
	/// Reads the current level's grid view and grid model when the command is built, so those
	/// values come from whichever level is current at that moment.
	/// </summary>
	public ElimFishCmd(ElementModel model, List<TargetFinder> finders) {
		_element = model;
		_elementView = LevelController.Current.currGridView.GetElement(_element);
		_gridView = LevelController.Current.currGridView;
        _gridModel = LevelController.Current.level.currentGrid;
			
		_fishNum = 2;
		_fishBombType = BombType.None;

		// The fish's own cell. It serves as the origin passed to finders, as the jam source for
		// eliminations and explosions, and as the place of the split effect.
		_cell = _gridModel.GetCellAt (_element.row, _element.col);

        _targetFinders = finders;
        flyViews = new List<GameObject>();
	}

	public override void Start()
	{
		base.Start ();
		_fishDepartCount = -99;
		// The view is refreshed only when hp changed since the last recorded value.
		if (_element.lastHp != _element.hp)
		{
			_elementView.OnHPChange();
		}

		if(_element == null || !_element.notElim)
		{
			// Elements flagged notElim get no receive delay on their range; all others get 0.334.
			Engine.Instance.SetCellRecvDelayTime (_element.range, 0.334f);
		}
	}
    
	protected void GenerateFishes()
	{
		// A null result means no fish launch: the counter stays 0 and the next Update calls Done.
		CellModel[] eligibleCells = Engine.Instance.GetActiveCells(_gridModel, VerifyEligibleFishTarget);
		if(eligibleCells == null)
			return;		

		// Example: 2 fish and 1 eligible cell gives 1 fish, so the loop below never reads past the
		// sorted targets.
		_actualFlyCount = Mathf.Min (_fishNum, eligibleCells.Length);
		List<KeyValuePair<CellModel, int> > sortedFishTargets = GetTargetCellsSortedByPriority(eligibleCells);
		for(int i = 0; i < _actualFlyCount; i++)
		{
			OnFishDeparted (sortedFishTargets[i].Key);
		}

        SoundManager.Instance.QuadBombExplode();
        EffectController.Current.ShowEffectAndDestroy ("Effects/Particle/cloverB/cloverB_split", _cell.row, _cell.col, 0, 1, 1);
	}

	/// <summary>
	/// Order matters: the Done check comes before the generation check. So the frame that sets the
	/// counter to 0 and launches fish does not finish; with no eligible cells, Done runs on the
	/// following frame.
	/// </summary>
	public override void Update( float deltaTime ) 
    {
		base.Update( deltaTime );

        UpdateFlyViewAlpha();

        if (_fishDepartCount == 0)
        {
            Done();
        }

		if (_fishDepartCount < 0)
		{
			_fishDepartCount = 0;
			GenerateFishes();
		}
	}

	protected override void Done()
	{
		// An element flagged notElim survives this command. It is turned back into a plain Jelly
		// with subtype 0 and the flag is cleared.
		if(_element != null && _element.notElim)
		{
			_element.notElim = false;
			_element.type = ElementType.Jelly;
			_element.subType = 0;
		}

		base.Done ();
	}
		
    /// <summary>
    /// Counts the fish as in flight and records its target in the shared table before starting the
    /// flight, so later target scoring in the same pass already sees the cell as marked.
    /// </summary>
    protected void OnFishDeparted(CellModel targetCell) {
        ++_fishDepartCount;

		if(fishMarkedCells.ContainsKey(targetCell))
		{
			++fishMarkedCells[targetCell];
		}else
		{
			fishMarkedCells.Add(targetCell, 1);
		}

        float flyingTime = PlayFlyingFishAnim(targetCell);

		string flyFX = "";

        flyFX = "Effects/Particle/cloverB/cloverB_lock";

		EffectController.Current.ShowEffectAndDestroy (flyFX, targetCell.row, targetCell.col, 0, flyingTime, 1f);
    }

    private Rect innerRange;
    private Rect outerRange;

    private GridBorder gridBorder;

    /// <summary>
    /// Builds two rectangles from the GridBorder's border rect: the inner one is shrunk by half a
    /// cell on each side and the outer one grown by half a cell. Example: a border spanning x 0..8
    /// with boardScale 1 gives inner 0.5..7.5 and outer -0.5..8.5.
    /// </summary>
    private void RefreshAlphaRange()
    {
        if (gridBorder == null)
        {
            // The GridBorder is looked up once and cached. Without one, both ranges keep their
            // current values.
            gridBorder = GameObject.FindObjectOfType<GridBorder>();
        }
        if (gridBorder == null)
        {
            return;
        }
        Rect rect = gridBorder.borderRange;
        float cellSize = LevelController.Current.boardScale;
        float DISTANCE_FROM_CENTER = 0.5f;
        innerRange = new Rect(rect.xMin + cellSize * DISTANCE_FROM_CENTER, rect.yMin + cellSize * DISTANCE_FROM_CENTER,
            rect.width - cellSize * DISTANCE_FROM_CENTER * 2, rect.height - cellSize * DISTANCE_FROM_CENTER * 2);
        float DELTA_DISTANCE_FROM_BORDER = 0.5f;
        outerRange = new Rect(rect.xMin - cellSize * DELTA_DISTANCE_FROM_BORDER, rect.yMin - cellSize * DELTA_DISTANCE_FROM_BORDER,
            rect.width + cellSize * DELTA_DISTANCE_FROM_BORDER * 2, rect.height + cellSize * DELTA_DISTANCE_FROM_BORDER * 2);
    }

    /// <summary>
    /// Alpha is 1 inside the inner rect and 0 outside the outer one. In between it fades linearly
    /// by the larger per-axis overshoot divided by the band width. Example: inner x 0.5..7.5, outer
    /// xMax 8.5, fish at x 8.0 with y inside: deltaX = 4.0 - 3.5 = 0.5, alpha = 1 - 0.5/1 = 0.5.
    /// </summary>
    private void UpdateFlyViewAlpha()
    {
        for (int i = 0; i < flyViews.Count; i++)
        {
            GameObject flyView = flyViews[i];
            if (flyView == null)
                return;
            RefreshAlphaRange();
            float pX = flyView.transform.position.x;
            float pY = flyView.transform.position.y;
            Vector2 position = new Vector2(pX, pY);
            float alpha = 0;
            if (innerRange.Contains(position))
            {
                alpha = 1.0f;
            }
            else if (!outerRange.Contains(position))
            {
                alpha = 0;
            }
            else
            {
                float deltaX = Mathf.Abs(pX - innerRange.center.x) - innerRange.width * 0.5f;
                float deltaY = Mathf.Abs(pY - innerRange.center.y) - innerRange.height * 0.5f;
                float delata = Mathf.Max(deltaX, deltaY);
                alpha = 1.0f - delata / (outerRange.xMax - innerRange.xMax);
            }
            flyView.SetAlpha(alpha);
        }
    }

    private void InitFlyingFish(GameObject flyView) {
        SkeletonAnimation animView = flyView.GetComponent<SkeletonAnimation>();
		// The skin name is built from the element color's numeric value plus a suffix chosen by
		// bomb type: nothing for None, one suffix for Square, and a shared one for both bar types.
		string skin = "cloverB_" + (int)_element.color;
        switch(_fishBombType)
        {
            default:
				skin += "";
                break;
            case BombType.Square:
				skin += "fang";
                break;
            case BombType.Vertical:
            case BombType.Horizontal:
				skin += "tiao";
                break;
        }
        animView.Skeleton.SetSkin (skin);
        animView.Skeleton.SetToSetupPose();
        string action = "cloverB_flying";
        // The jam variant of the looping flight animation plays when the fish's own cell has jam.
        if(_cell.hasJam)
        {
            action = "cloverB_flying_jam";
        }
        animView.state.SetAnimation(0, action, true);
        flyView.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
    }
        
    /// <summary>
    /// Nests three objects: a new action object at the start cell under the grid effects holder, a
    /// path prefab inside it, and the fish inside that. The path's iTweenEvent moves the fish to
    /// the target offset. After the tween time, the action object calls OnFishArrived, pools the
    /// fish and holder, then destroys itself. Returns the tween time.
    /// </summary>
    private float PlayFlyingFishAnim(CellModel targetCell) {
        GameObject flyView = AssetUtility.InstantiatePrefab("Effects/Spine/clover_B", true, true, true);
        flyViews.Add(flyView);
        InitFlyingFish(flyView);
        Transform flyHolderParent = EffectController.Current.gridEffectsHolder;
        // Local grid coordinates take x from the column and y from the row.
        Vector3 startPos = new Vector3(_element.col, _element.row, 0);
        Vector3 disPos = new Vector3(targetCell.col - startPos.x, targetCell.row - startPos.y, 0);
        string path = "cloverB_path1";
        string pathObjName = "cloverB_path1_GameObject";
        // Targets less than two columns away use the second path. For example, start column 3 and
        // target column 4 gives an x offset of 1.
        if (Mathf.Abs(disPos.x) < 2)
        {
            path = "cloverB_path2";
            pathObjName = "cloverB_path2_GameObject";
        }

        GameObject actionObj = new GameObject();
        GameObject flyHolder = AssetUtility.InstantiatePrefab("Effects/Path/" + pathObjName, true, true, true);
        TransformUtil.AddChild(flyHolderParent, actionObj.transform);
        actionObj.transform.localPosition = startPos;
        TransformUtil.AddChild(actionObj.transform, flyHolder.transform);
        flyHolder.transform.localPosition = Vector3.zero;
        TransformUtil.AddChild(flyHolder.transform, flyView.transform);
        flyView.transform.localPosition = Vector3.zero;
        iTweenEvent t0 = flyHolder.GetComponent<iTweenEvent>();
        t0.playAutomatically = false;
        float moveTime = 0;
        if(t0 != null) {
            t0.Values["path"] = path;
            // The second argument is true when the target lies left of the start.
            t0.SetTargetPos(disPos, disPos.x < 0);
            moveTime = (float)t0.Values["time"];
            t0.Play();
        }
            
        RotionController ctlr = flyHolder.GetComponent<RotionController>();
        if (ctlr == null)
        {
            flyHolder.AddComponent<RotionController>();
        }
        else
        {
            ctlr.InitPosition();
        }
        // Arrival is timed by a delay equal to the tween time read above, not by a callback from
        // the tween itself.
        actionObj.RunActions(
            new MTDelayTime(moveTime),
            new MTCallFuncO(OnFishArrived, targetCell),
            new MTCallFunc(()=>
                {
                    flyView.SetAlpha(1f);
                    flyViews.Remove(flyView);
                    ObjectPool.PoolDestroy(flyView);
                    ObjectPool.PoolDestroy(flyHolder);
                }),
			new MTDestroy()
        );

        return moveTime;
    }

	/// <summary>
	/// The counters are lowered before the active-cell check. So a fish whose target became
	/// inactive still counts as arrived and lets the command finish.
	/// </summary>
	protected void OnFishArrived(object targetCell)
	{
		CellModel cell = targetCell as CellModel;

		--_fishDepartCount;

		//已经到了一个就在字典中把标志组的目标解除,否则后面会因为小鱼已经被消除在走向消除的格子导致卡
		if(fishMarkedCells.ContainsKey(cell))
		{
			fishMarkedCells[cell] -= 1;
			if(fishMarkedCells[cell] <= 0)
				fishMarkedCells.Remove(cell);
		}

		if (!_gridModel.IsActiveCell (cell))
			return;

		if (_fishBombType == BombType.None)
		{
            if (cell.HasElement() && cell.element.IsJellyOrMarkedJelly)
            {
                SoundManager.Instance.ElimJelly();
            }
            // The color is read before EliminateCell, so the score effect uses the color the cell
            // showed before elimination.
            ElementColor col = cell.showedColor;
            int score = Engine.Instance.EliminateCell(cell, ElimSource.Bomb, false, _cell);
			EffectController.Current.ShowElimScore(cell.row, cell.col, score, col);
            Engine.Instance.StartSideEliminate();
		} else if (_fishBombType == BombType.Horizontal || _fishBombType == BombType.Vertical)
		{
			Engine.Instance.TriggerBarExplode (cell, _fishBombType, _cell);
		} else if(_fishBombType == BombType.Square)
		{
			Engine.Instance.TriggerSquareExplode (cell, 1, _cell);
		}

        EffectController.Current.ShowEffectAndDestroy ("Effects/Particle/cloverB/cloverB_break", cell.row, cell.col, 0, 1, 1);
    }
		
	/// <summary>
	/// Calls Setup on every finder first, so finders rebuild their cached board data before any
	/// cell is scored. It then scores and sorts all eligible cells from high to low. Plain fish use
	/// that order directly; bomb fish re-pick the targets through a positional check.
	/// </summary>
	protected List<KeyValuePair<CellModel, int> > GetTargetCellsSortedByPriority(CellModel[] eligibleCells)
    {
        for(int j = 0; j < _targetFinders.Count; j++)
        {
            _targetFinders[j].Setup();
        }
        List<KeyValuePair<CellModel, int>> targets = new List<KeyValuePair<CellModel, int>>();

		int count = 0, priority = 0;
		for (; count < eligibleCells.Length; count++) {
            priority = GetHighestFishTargetPriority(eligibleCells[count]);
			targets.Add(new KeyValuePair<CellModel, int>(eligibleCells[count], priority) );
		}
            
		//根据优先级排序
		targets.Sort((x, y) => {
			return y.Value.CompareTo(x.Value);	//按字段value从大到小排序
		});

		//普通鱼直接找目标
		if (_fishBombType == BombType.None)
			return targets;
		
		if (_fishBombType == BombType.Horizontal)
		{
			return GetCellsByPosCheck(targets, HorizontalFishPosChecker, _actualFlyCount);
		}else if(_fishBombType == BombType.Vertical)
		{
			return GetCellsByPosCheck(targets, VerticalFishPosChecker, _actualFlyCount);
		}else if(_fishBombType == BombType.Square)
		{
			return GetCellsByPosCheck(targets, SquareFishPosChecker, _actualFlyCount);
		}
			
		return null;//default
	}

	//返回优先消除的格子的优先级
    protected int GetHighestFishTargetPriority(CellModel targetCell)
	{
		int priority = 0;
		//没有被小鱼关注过的地块消除优先级为2000
		if (!fishMarkedCells.ContainsKey(targetCell))
		{
			priority += UNTOUCHED_CELL_BONUS;
		}

		//任务相关的优先级
		int count = 0, value= 0;
		for (; count < _targetFinders.Count; count++)
		{
			value = _targetFinders[count].GetCellPriority(targetCell, _cell);
			if (value > 0)
			{
				priority += value;
                break;
			}
		}

		return priority;
	}

    //找目标格子，有障碍或者元素能被消除
    private bool VerifyEligibleFishTarget(CellModel cell) {
		ObstacleModel mOb = cell.obstacle;	
		if(mOb != null && !mOb.isDead && !mOb.isElimLocked && mOb.isElimByBomb)
			return true;

		ElementModel mElem = cell.element;
		if(mElem != null && !mElem.isDead && !mElem.isElimLocked && mElem.isElimByBomb && !mElem.isReadyToTrigger)
			return true;

		return false;
	}

	public static void ClearFishMarkedCells()
	{
		if(fishMarkedCells.Count > 0)
			fishMarkedCells.Clear();
	}

    private delegate bool PosChecker(CellModel cell1, CellModel cell2);

	//按优先度取目标点，对于同优先度里面要先取满足位置检查的点
	private List<KeyValuePair<CellModel, int> > GetCellsByPosCheck(
		List<KeyValuePair<CellModel, int> > originalList, PosChecker checker, int targetCount)
	{
		List<KeyValuePair<CellModel, int> > recommendTargets = new List<KeyValuePair<CellModel, int>>();
		recommendTargets.Add(originalList[0]);
		List<KeyValuePair<CellModel, int> > lowerTargets = new List<KeyValuePair<CellModel, int>>();
		CellModel fishCell = originalList[0].Key;
		int curValue = originalList[0].Value, curIndex = 1;
		CellModel tmp = null;
        while(recommendTargets.Count < targetCount)
		{
			lowerTargets.Clear();
			for(;curIndex < originalList.Count && recommendTargets.Count < targetCount; curIndex++)
			{
                KeyValuePair<CellModel, int> one = originalList[curIndex];
				// The entry that ends a tier is not consumed, because break skips the increment,
				// so it is checked again in the next tier.
				if (one.Value < curValue)
				{
					curValue = one.Value;		//如果不够做鱼的目标，要往低优先权找
					break;
				}

				tmp = one.Key;
				if (checker(fishCell, tmp))
				{
					recommendTargets.Add(one);
				} else
				{
					lowerTargets.Add (one);
				}
			}

			if (recommendTargets.Count >= targetCount)
				break;

			//未通过位置检查的目标加到数据中
			int index = 0, subTotal = lowerTargets.Count;
			for (; index < subTotal; index++)
			{
				recommendTargets.Add(lowerTargets[index]);
			}
		}
		return recommendTargets;
	}
    //垂直剑位置，不在出使格子的同一列
    private bool VerticalFishPosChecker(CellModel basedCell, CellModel checkedCell)
	{
		// Passes when the cell lies in a different column from the top-ranked target.
		return !(basedCell.col == checkedCell.col);
	}
	//水平剑位置，不在出使格子的同一行
	private bool HorizontalFishPosChecker(CellModel basedCell, CellModel checkedCell)
	{
		// Passes when the cell lies in a different row from the top-ranked target.
		return !(basedCell.row == checkedCell.row);
	}
	//方形爆炸位置，不与出使格子相邻
	private bool SquareFishPosChecker(CellModel basedCell, CellModel checkedCell)
	{
		// Uses Manhattan distance, so diagonal neighbours (gap 2) pass and only the four
		// orthogonal neighbours fail.
		int gap = Mathf.Abs(basedCell.col - checkedCell.col) + Mathf.Abs(basedCell.row - checkedCell.row);
		return gap > 1;
	}
}
