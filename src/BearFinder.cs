/*
 * Scores cells holding an antique box on an antique collection: 900 when its hp is 1, 899
 * otherwise, and -1 for every other cell.
 */
using UnityEngine;

public class BearFinder : TargetFinder
{
	public BearFinder()
	{
		_priority = 900;
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell)
	{
		if (cell.HasElement() && 
			cell.element.type == ElementType.AntiqueBox && 
			cell.collectionModel != null &&
			cell.collectionModel.type == CollectionType.Antique)
		{
			if (cell.element.hp == 1)
			{
				return _priority;
			}
			else
			{
				return _priority - 1;
			}
		}
		return -1;
	}

}
