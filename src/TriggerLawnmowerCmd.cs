/*
 * Drives a lawnmower across the grid in its facing direction, clearing cells along its path. The
 * constructor builds the path and sets the move's start, end and duration, and Start plays the run
 * animation. Update waits for the view to report ReadToRun, pauses 0.3 s, then moves the mower
 * along a speed curve. Each frame it locks cells ahead, unlocks cells already passed and clears
 * the cells it reaches. Near the end it fades out and counts itself toward level targets; finally
 * it unlocks all path cells and calls Done.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

public class TriggerLawnmowerCmd : BaseCommand
{

	private Grid _grid;
	private ElementLawnmower _lawnmower;
	private LinkedList<PathCellConfig> _path;
	private Vector3 _moveBeginLocalPos;
	private Vector3 _moveTargetLocalPos;
	private float _passTime;
	private float _moveTime;
	private int _step;
	/// <summary>
	/// Highest path index that the next Update pass may lock; it trails the mower's position by a
	/// two-cell lead.
	/// </summary>
	private int _currentMaxLockedIndex = -1;
	private bool _collected;
	private ElementModel _element;

	public TriggerLawnmowerCmd(ElementModel element)
	{
		_element = element;
		_grid = LevelController.Current.currGridView;
		_lawnmower = _grid.GetElement(_element) as ElementLawnmower;
		FindPath();

		// Locks the first three path cells up front, matching the initial _currentMaxLockedIndex
		// of 2, so nothing drops into the mower's body before it moves.
		int count = 0;
		for (LinkedListNode<PathCellConfig> node = _path.First; node != null && count < 3; node = node.Next, ++count)
		{
			node.Value.LockCell();
		}
		_currentMaxLockedIndex = 2;

		_lawnmower.transform.localPosition = new Vector3(_lawnmower.transform.localPosition.x, 
														_lawnmower.transform.localPosition.y, 
														LevelController.Current.currGridView.GetZBetweenItemTopAndEffect());

		_moveBeginLocalPos = _lawnmower.transform.localPosition;
		if (_path.Count == 0)
		{
			_moveTargetLocalPos = _moveBeginLocalPos;
		}
		else
		{
			// The path's last cell gives the end point: the column difference maps to local x and
			// the row difference to local y, one unit per cell.
			_moveTargetLocalPos = _lawnmower.transform.localPosition + 
				new Vector3(_path.Last.Value.cell.col - _lawnmower.model.col, _path.Last.Value.cell.row - _lawnmower.model.row, 0);
		}
		// Duration is 0.2 s per path cell, clamped to 0.6–1.6 s: 2 cells give 0.6 s, 5 give 1.0 s
		// and 10 give 1.6 s. An empty path keeps 0, which skips the movement block.
		_moveTime = _path.Count * 0.2f;
		if (_moveTime != 0)
		{
			_moveTime = Mathf.Clamp(_moveTime, 0.6f, 1.6f);
		}
	}

	public override void Start()
	{
		base.Start();
		_passTime = 0;
		_step = 0;

		_lawnmower.ShowRunAnim();
	}

	public override void Update(float deltaTime)
	{
		if (!_lawnmower.ReadToRun)
		{
			return;
		}

		_passTime += deltaTime;
		// Step 0 is a 0.3 s wind-up before the run effect. Step -1 is the moving phase, and
		// _passTime restarts from 0 there.
		if (_step == 0)
		{
			if (_passTime > 0.3f)
			{
				_lawnmower.ShowRunEffect();
				_passTime = 0;
				_step = -1;
			}
			return;
		}

		// Clamping lets _passTime reach _moveTime exactly, which the completion check below
		// depends on. With an empty path both are 0, so the command finishes on the first moving
		// frame.
		_passTime = Mathf.Clamp(_passTime, 0, _moveTime);
		if (_moveTime != 0)
		{
			// lawnmower 位移
			float per = _lawnmower.moveSpeedCurve.Evaluate(_passTime / _moveTime);
			Vector3 deltaPosition = (_moveTargetLocalPos - _moveBeginLocalPos) * per;
			float deltaPositionMagnitude = deltaPosition.magnitude;
			// Cells up to 1.6 units ahead of the mower's current offset count as reached. For
			// example, an offset of 2.3 gives 3.9, and cells with index 0–2 are pulled in and
			// cleared.
			float cellBackLength = deltaPositionMagnitude + 1.6f;
			_lawnmower.transform.localPosition = _moveBeginLocalPos + deltaPosition;
			
			// cell执行逻辑
			int velocityCellIndex = (int)(per * _path.Count);
			int finalCellIndex = Mathf.FloorToInt(cellBackLength);
			int locationDeltaByLawnMowerLength = velocityCellIndex + 3 - 1;
			// Lock uses the previous frame's window. LockCell only acts on cells never locked
			// before, so a cell unlocked behind the mower is not locked again.
			for (LinkedListNode<PathCellConfig> node = _path.First; node != null; node = node.Next)
			{
				// 跑开的格子解锁
				// 当前的格子、lawnmower2个身位的格子，以及移动中接受reupdate的格子上锁
				if (node.Value.index <= _currentMaxLockedIndex)
				{
					node.Value.LockCell();
				}
				if (node.Value.index <= velocityCellIndex - 1)
				{
					node.Value.UnLockCell();
				}

				// 执行cell上物体向lawnmower处位移
				if (node.Value.index < finalCellIndex)
				{
					node.Value.TryMoveToLawnmovwer();
					// 执行消除逻辑
					node.Value.ClearCell();
				}
			}

			// The next frame's lock window extends two cells past the current index.
			_currentMaxLockedIndex = locationDeltaByLawnMowerLength;

			// 淡出
			if (_moveTime - _passTime < 0.4f)
			{
				// Alpha falls linearly from 1 to 0 over the last 0.4 s.
				_lawnmower.gameObject.SetAlpha((_moveTime - _passTime) / 0.4f);
			}

			// 目标统计
			if (!_collected)
			{
				if (_moveTime - _passTime < 0.18f)
				{
					// Runs once, when less than 0.18 s remain. The mower counts itself with
					// ElementColor.None, separate from the cells it clears.
					_collected = true;
					// 这样写使得lawnmover独立统计
					if (LevelController.Current.level.CheckThenGetRemainNumOfTarget(ItemType.Element, (int)_lawnmower.element.type, ElementColor.None) > 0)
					{
						var addNum = LevelController.Current.level.TryAddElimItemToTargets(ItemType.Element, (int)_lawnmower.element.type, ElementColor.None);
						_lawnmower.ShowCollectAnim(addNum);
					}
				}
			}
		}

		if (_passTime == _moveTime)
		{
			// Unlocks every path cell still locked; cells never locked are left alone, so the
			// locker counts stay balanced.
			_lawnmower.Over();
			for (LinkedListNode<PathCellConfig> node = _path.First; node != null; node = node.Next)
			{
				node.Value.UnLockCell();
			}
			Done();
		}
	}

	private void FindPath()
	{
		// Steps from the mower in its direction until the grid reports an invalid position,
		// numbering cells from 0.
		_path = new LinkedList<PathCellConfig>();

		GridPosition nextCellPosition = NextCell(_lawnmower.row, _lawnmower.col);
		int count = 0;
		while (_grid.model.IsValidCell(nextCellPosition.row, nextCellPosition.col))
		{
			_path.AddLast(new PathCellConfig(count, _grid.model.GetCellAt(nextCellPosition), _lawnmower));
			nextCellPosition = NextCell(nextCellPosition.row, nextCellPosition.col);
			++count;
		}

		// 排除无用格子（阻挡物边上的格子）
		LinkedListNode<PathCellConfig> node = _path.Last;
		// Trailing entries without a cell are dropped. Null cells inside the path stay, and
		// PathCellConfig skips them.
		while (node != null && node.Value.cell == null)
		{
			_path.RemoveLast();
			node = _path.Last;
		}
	}

	private GridPosition NextCell(int row, int col)
	{
		switch (_lawnmower.element.direction)
		{
			case Direction.Left:
				return new GridPosition(row, col - 1);

			case Direction.Right:
				return new GridPosition(row, col + 1);

			case Direction.Up:
				return new GridPosition(row + 1, col);

			case Direction.Down:
				return new GridPosition(row - 1, col);

			default:
				MTDebug.LogError("割草机方向不支持：" + _lawnmower.element.direction);
				return new GridPosition(row, col--);
		}

	}

	/// <summary>
	/// Lock state only moves forward, None to Locked to Unlocked, so each path cell adds and
	/// removes its receive and drop lockers at most once.
	/// </summary>
	private enum CellLockState
	{
		None = 0,
		Locked,
		Unlocked,
	}

	/// <summary>
	/// Per-cell bookkeeping for the mower's path. Its flags make locking, moving toward the mower
	/// and clearing each happen at most once per cell, even though Update calls them every frame.
	/// </summary>
	private class PathCellConfig
	{
		public int index;
		public bool eliminated;
		public bool movedTowardLawnmower;
		public CellModel cell;
		public ElementLawnmower lawnmower;
		public CellLockState cellLockState;

		public PathCellConfig(int index, CellModel cell, ElementLawnmower lawnmower)
		{
			this.index = index;
			this.cell = cell;
			this.lawnmower = lawnmower;
			this.eliminated = false;
			this.movedTowardLawnmower = false;
			this.cellLockState = CellLockState.None;
		}

		public void LockCell()
		{
			if (cellLockState != CellLockState.None)
			{
				return;
			}

			cellLockState = CellLockState.Locked;

			if (cell != null)
			{
				cell.AddOneRecieveLocker();
				cell.AddOneDropLocker();
			}
		}

		public void UnLockCell()
		{
			if (cellLockState != CellLockState.Locked)
			{
				return;
			}

			cellLockState = CellLockState.Unlocked;

			if (cell != null)
			{
				cell.RemoveOneRecieveLocker();
				cell.RemoveOneDropLocker();
			}
		}

		/// <summary>
		/// Only elements without an elimination lock and with a view are animated; the flag is set
		/// first, so a cell is never retried.
		/// </summary>
		public void TryMoveToLawnmovwer()
		{
			if (movedTowardLawnmower)
			{
				return;
			}
			movedTowardLawnmower = true;

			if (cell != null)
			{
				if (cell.HasElement() && !cell.element.isElimLocked)
				{
					var element = LevelController.Current.currGridView.GetElement(cell.element);
					if (element != null)
					{
						// 物体向lawnmower移动
						element.ShowMoveToLawnmowerAnim(lawnmower.element.direction);
					}
				}
			}
		}


		public void ClearCell()
		{
			if (eliminated)
			{
				return;
			}
			eliminated = true;

			if (cell != null)
			{
				// The engine clears the cell with a 0.334 s delay, which gives the
				// move-toward-mower animation time to play.
				Engine.Instance.ClearCell(cell, 0.334f);
			}
		}
	}
}
