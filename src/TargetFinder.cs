/*
 * Base for fish target scoring. Subclasses set _priority, may override Setup to rebuild data
 * before each scoring pass, and override GetCellPriority. The constants name priority levels. The
 * base GetCellPriority logs an error and returns -1.
 */
using UnityEngine;

public class TargetFinder
{
	public const int FORCED_TARGET = 1000;
	public const int COLLECT_TARGET = 900;
	public const int SPRAW_JAM = 900;
	public const int FIND_TOYS = 900;
	public const int OBSTALCES_OVER_MUSICNOTE = 900;
	public const int CELL_TOWARDS_MUSICNOTE_EXIT = 900;
	public const int REACH_LOLLIPOP = 900;
	public const int DOOR_KEY = 900;
	public const int TRAIN_TICKET = 900;
	public const int LAWNMOWER_JELLY = 900;
	public const int DEFAULT_CERTAIN_ITEMS = 500;
	public const int DEFAULT_TARGET = 400;

	//数值越大优先度越高
	protected int _priority;

	public TargetFinder() {
		//假设通用格子为0优先级
		_priority = 0;
	}

	//把需要的数据填充到对应的Dic中
	public virtual void Setup() {
	}
		


	//返回格子的优先级，不需要优先处理就返回-1.
	public virtual int GetCellPriority(CellModel cell, CellModel fishCell)
    {
        // ElimFishCmd counts only values above 0 as a match, so -1 and 0 both mean no priority.
        MTDebug.LogError("should not be here!!");
		return -1;
	}

	public int Priority
	{
		get{
			return _priority;
		}
		set{
			_priority = value;
		}
	}

}
