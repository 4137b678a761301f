/*
 * Accepts a cell only when it matches every configured filter on obstacle, element, addition and
 * collection type, and then gives it the fixed DEFAULT_CERTAIN_ITEMS priority. A null filter set
 * means that category is not checked. A set that is present needs a match, and one failed check
 * returns -1 at once.
 */
using System.Collections.Generic;

public class CertainItemsFinder : TargetFinder
{
	private HashSet<ElementType> elemTypes;
	private HashSet<ObstacleType> obTypes;
	private HashSet<AdditionType> adiTypes;
	private HashSet<CollectionType> collecTypes;

	public CertainItemsFinder(
		HashSet<ObstacleType> oTypes = null, HashSet<ElementType> eTypes = null,
		HashSet<AdditionType> aTypes = null, HashSet<CollectionType> cTypes = null)
	{
		_priority = DEFAULT_CERTAIN_ITEMS;

		elemTypes = eTypes;
		obTypes = oTypes;
		adiTypes = aTypes;
		collecTypes = cTypes;
	}

	/// <summary>
	/// Single-type form: an argument left at None keeps that filter null, so passing only an
	/// element type filters on element type alone.
	/// </summary>
	public CertainItemsFinder(
		ElementType eType = ElementType.None, ObstacleType oType = ObstacleType.None,
		AdditionType aType = AdditionType.None, CollectionType cType = CollectionType.None
	)
	{
		_priority = DEFAULT_CERTAIN_ITEMS;

		if (eType!=ElementType.None)
		{
			elemTypes = new HashSet<ElementType>();
			elemTypes.Add(eType);
		}

		if (oType != ObstacleType.None)
		{
			obTypes = new HashSet<ObstacleType>();
			obTypes.Add(oType);
		}

		if (aType != AdditionType.None)
		{
			adiTypes = new HashSet<AdditionType>();
			adiTypes.Add(aType);
		}

		if (cType != CollectionType.None)
		{
			collecTypes = new HashSet<CollectionType>();
			collecTypes.Add(cType);
		}
	}


	public override int GetCellPriority(CellModel cell, CellModel fishCell)
	{
		if (obTypes != null)
		{
			// A cell with no obstacle is checked as ObstacleType.None, so a set that contains None
			// lets cells without an obstacle pass.
			ObstacleType o = cell.HasObstacle()? cell.obstacle.type : ObstacleType.None;
			if (!obTypes.Contains(o))
			{
				return -1;
			}
		}


		if (elemTypes != null)
		{
			// The empty branch is the pass case; a missing element or an element type not in the
			// set rejects the cell.
			if (cell.HasElement() && elemTypes.Contains(cell.element.type))
			{
			}
			else
			{
				return -1;
			}
		}

		if (adiTypes != null)
		{
			if (cell.HasAddition() && adiTypes.Contains(cell.addition.type))
			{
			}
			else
			{
				return -1;
			}
		}
		
		if (collecTypes != null)
		{
			if (cell.collectionModel != null && collecTypes.Contains(cell.collectionModel.type))
			{
			}
			else
			{
				return -1;
			}
		}
		return _priority;
	}
}
