/*
 * Prioritises cells with no obstacle whose addition type still has a remaining level target. With
 * dynamic priority the score rises by that count, capped at 99: 5 remaining gives 905, and 250
 * remaining gives 999.
 */
using UnityEngine;

public class CollectAdditionFinder : TargetFinder
{
	private LevelModel _levelModel;
	private bool _dynamicPriority;

	public CollectAdditionFinder(LevelModel lModel, bool confDynamicPriority = false)
	{
		_priority = 900;
		_levelModel = lModel;
		_dynamicPriority = confDynamicPriority;
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell)
	{
		var addition = cell.addition;
		if (!cell.HasObstacle() && addition != null)
		{
			int addNum = _levelModel.CheckThenGetRemainNumOfTarget(ItemType.Addition, (int)addition.type);
			if (addNum > 0)
			{
				return _dynamicPriority? _priority + Mathf.Min(addNum, 99) : _priority;
			}
		}

		return -1;
	}
}
