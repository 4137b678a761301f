/*
 * Targets cuckoo-clock elements in cells with no obstacle whose color still has a remaining
 * target. A clock at hp 1 scores 901 and one at hp 2 scores 900; any other hp gives -1.
 */
using UnityEngine;

public class CuckooClockFinder : TargetFinder
{
	private LevelModel _levelModel;

	public CuckooClockFinder(LevelModel lModel)
	{
		_priority = 900;
		_levelModel = lModel;
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell)
	{
		if (cell.HasObstacle())
		{
			return -1;
		}

		var element = cell.element;
		if (element != null && element.type == ElementType.CuckooClock)
		{
			int addNum = _levelModel.CheckThenGetRemainNumOfTarget(ItemType.Element, (int)ElementType.CuckooClock, element.color);
			if (addNum > 0)
			{
				if (element.hp == 2)
				{
					return _priority;
				}
				else if (element.hp == 1)
				{
					return _priority +1;
				}
				else
				{
					return -1;
				}
			}
		}
		
		return -1;
	}
}
