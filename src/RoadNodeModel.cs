/// <summary>
/// A road-grid node that records the side its path enters from and the side it leaves by, and turns
/// those sides into neighbouring grid positions so callers can walk a chain of nodes forward and
/// backward. The direction values are distinct powers of two, and GetReverseDirection and
/// IsReverseDirection test whether two sides face each other.
/// </summary>
public class RoadNodeModel : ItemModel
{	
    public enum NextRoadNodeDirection
    {
		None = 0,
		Up = 2,
		Down = 4,
		Left = 8,
		Right = 16,
    }
	
	public enum RoadNodeType
	{
		Normal = 0,
		Head = 1,
		CheckPointTail = 2,
		CheckPointHead = 3,
		Destination = 4
	}	
	
	public NextRoadNodeDirection entrySide;
	public NextRoadNodeDirection exitSide;
	
	public RoadNodeModel(RoadNodeConfig conf, int cameraMoveToId)
	{
		exitSide = conf.exitSide;
		entrySide = conf.entrySide;
		
		_name = "RoadNode:" + _row + "_" + _col;
	}

	public GridPosition NextGridPos()
	{
		switch (exitSide) {
		case NextRoadNodeDirection.None:
			return GridPosition.invalid;
		case NextRoadNodeDirection.Right:
			return new GridPosition(row, col + 1);
		case NextRoadNodeDirection.Left:
			return new GridPosition(row, col - 1);
		case NextRoadNodeDirection.Down:
			// Down lowers the row index and Up raises it, so rows count upward on this grid.
			return new GridPosition(row - 1, col);
		case NextRoadNodeDirection.Up:
			return new GridPosition(row + 1, col);
		default:
			return GridPosition.invalid;
		}
	}

	public GridPosition PreGridPos()
	{
		// entrySide uses the same offsets as NextGridPos; for example, entrySide Left at (3,5)
		// gives (3,4), the cell the path came from.
		switch (entrySide) {
		case NextRoadNodeDirection.None:
			return GridPosition.invalid;
		case NextRoadNodeDirection.Right:
			return new GridPosition(row, col + 1);
		case NextRoadNodeDirection.Left:
			return new GridPosition(row, col - 1);
		case NextRoadNodeDirection.Down:
			return new GridPosition(row - 1, col);
		case NextRoadNodeDirection.Up:
			return new GridPosition(row + 1, col);
		default:
			return GridPosition.invalid;
		}			
	}

    public override string ToString()
    {
        return _name;
    }
	
	public static NextRoadNodeDirection GetReverseDirection(NextRoadNodeDirection direction)
	{
		switch (direction) {
		case NextRoadNodeDirection.Down:
			return NextRoadNodeDirection.Up;
		case NextRoadNodeDirection.Up:
			return NextRoadNodeDirection.Down;
		case NextRoadNodeDirection.Left:
			return NextRoadNodeDirection.Right;
		case NextRoadNodeDirection.Right:
			return NextRoadNodeDirection.Left;
		case NextRoadNodeDirection.None:
			return NextRoadNodeDirection.None;
		default:
			return NextRoadNodeDirection.None;
		}
	}
	
	/// <summary>
	/// True when d2 is the opposite of d1; because None reverses to None, two None sides also count
	/// as reverse.
	/// </summary>
	public static bool IsReverseDirection(NextRoadNodeDirection d1, NextRoadNodeDirection d2)
	{
		return GetReverseDirection(d1) == d2;
	}
}
