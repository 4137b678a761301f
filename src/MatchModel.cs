/*
 * Holds one match: its type, color and cell list. count treats a null list as 0. range spans the
 * positions of the first and last cells, and gives invalid for an empty list.
 */
using System.Collections.Generic;

public class MatchModel
{

	private MatchType		_type;
	private ElementColor	_color;
	private List<CellModel>	_cells;

	public MatchModel(MatchType type, ElementColor color, List<CellModel> cells)
	{
		_type = type;
		_color = color;
		_cells = cells;
	}

	public MatchType type
	{
		get
		{
			return _type;
		}
	}

    public ElementColor color
    {
        get
        {
            return _color;
        }
    }

	public List<CellModel> cells
	{
		get
		{
			return _cells;
		}
	}

	public int count
	{
		get {
			return _cells == null ? 0 : _cells.Count;
		}
	}

	public GridRange range
	{
		get
		{
			int count = _cells.Count;
			if(count > 0)
			{
				// Only the first and last cells define the range; cells in between are not
				// consulted.
				return GridRange.Get(_cells[0].pos, _cells[count-1].pos);
			}
			return GridRange.invalid;
		}
	}

	override public string ToString()
	{
		return string.Format("[MatchModel: type={0}, color={1}, count={2}, range={3}]", type, color, count, range);
	}
}
