/*
 * When the fish's own cell has jam, cells without jam get 900; otherwise every cell gets -1.
 */
using UnityEngine;

public class SprawlJamFinder : TargetFinder
{
	public SprawlJamFinder()
	{
		_priority = 900;
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell)
	{
		//鱼在毛线格子时优先消除没有毛线的格子
		if (fishCell.hasJam && !cell.hasJam)
		{
			return _priority;
		}

		return -1;
	}
}
