/*
 * Fallback finder: pretzel obstacles, and elements that are neither jelly nor a firework, get
 * DEFAULT_TARGET priority; every other cell gets -1.
 */
using UnityEngine;

public class DefaultTargetFinder : TargetFinder
{
	public DefaultTargetFinder()
	{
		_priority = DEFAULT_TARGET;
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell)
	{
		if (cell.HasObstacle() && cell.obstacle.type == ObstacleType.Pretzel)
		{
			return _priority;
		}

		if (cell.HasElement() && !cell.element.isJelly && cell.element.type!= ElementType.FireWork)
		{
			return _priority;
		}

		return -1;
	}
}
