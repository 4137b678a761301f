/*
 * Prioritises any cell whose obstacle type still has a remaining level target. The obstacle itself
 * is the target, so obstructed cells are not skipped. Dynamic priority adds the remaining count,
 * capped at 99.
 */
using UnityEngine;

public class CollectObstacleFinder : TargetFinder
{
	private LevelModel _levelModel;
	private bool _dynamicPriority;

	public CollectObstacleFinder(LevelModel lModel, bool confDynamicPriority = false)
	{
		_priority = 900;
		_levelModel = lModel;
		_dynamicPriority = confDynamicPriority;
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell)
	{
		var obstacle = cell.obstacle;
		if (obstacle != null)
		{
			int addNum = _levelModel.CheckThenGetRemainNumOfTarget(ItemType.Obstacle, (int)obstacle.type);
			if (addNum > 0)
			{
				return _dynamicPriority? _priority + Mathf.Min(addNum, 99) : _priority;
			}
		}

		return -1;
	}
}
