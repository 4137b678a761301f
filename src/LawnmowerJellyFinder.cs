/*
 * Gives 900 to jelly or marked-jelly cells whose color has a matching lawnmower on the current
 * grid. Any cell with an obstacle, and any other cell, gets -1.
 */
using UnityEngine;

public class LawnmowerJellyFinder : TargetFinder
{
    private LevelModel _levelModel;

    public LawnmowerJellyFinder(LevelModel lModel)
    {
        _priority = 900;
        _levelModel = lModel;
    }

    public override int GetCellPriority(CellModel cell, CellModel fishCell)
    {
        // 障碍不能优先
        if (cell.HasObstacle())
        {
            return -1;
        }

        ElementModel element = cell.element;
        if (element != null && element.IsJellyOrMarkedJelly)
        {
            // 如果颜色能消除
			if (LevelController.Current.currGridView.model.HasSpecifiedLawnmower(element.color))
			{
				return _priority;
			}
		}

        return -1;
    }
}
