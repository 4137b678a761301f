/*
 * Prioritises cells with no obstacle whose element type and color still have remaining level
 * targets. The score is 900, or with dynamic priority 900 plus the remaining count capped at 99.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectElementFinder : TargetFinder
{
	private LevelModel _levelModel;
	private bool _dynamicPriority;

	/// <summary>
	/// Shared set, filled once by the static constructor; it holds only MusicNote.
	/// </summary>
	public static readonly HashSet<ElementType> nonCollectableElements;
	static CollectElementFinder()
	{
		nonCollectableElements = new HashSet<ElementType>();
		nonCollectableElements.Add(ElementType.MusicNote);
	}

	public CollectElementFinder(LevelModel lModel, bool confDynamicPriority = false)
	{
		_levelModel = lModel;
		_priority = 900;
		_dynamicPriority = confDynamicPriority;
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell)
	{
		if (!cell.HasObstacle())
		{
			var element = cell.element;
			if (element != null)
			{
				int addNum = _levelModel.CheckThenGetRemainNumOfTarget(ItemType.Element, (int)element.type, element.color);
                // A marked jelly with no target count of its own falls back to the count for plain
                // jelly of the same color, so it can still score toward jelly goals.
                if (addNum<=0 && element.type == ElementType.MarkedJelly)
                {
	                addNum = _levelModel.CheckThenGetRemainNumOfTarget(ItemType.Element, (int)ElementType.Jelly, element.color);
                }
				if (addNum > 0)
				{
					return _dynamicPriority? _priority + Mathf.Min(addNum, 99) : _priority;
				}
			}
		}

		return -1;
	}
}
