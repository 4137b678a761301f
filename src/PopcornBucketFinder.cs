/*
 * Setup records whether any purple jelly or marked jelly is active on the grid. GetCellPriority
 * gives popcorn bucket cells 900, or 899 while such purple jelly exists, and -1 to other cells.
 */
using UnityEngine;

public class PopcornBucketFinder : TargetFinder {
    private bool hasAnyPurpleElementOnBoard;
    GridModel _grid;

    public PopcornBucketFinder()
    {
        hasAnyPurpleElementOnBoard = false;
        _grid = LevelController.Current.level.currentGrid;
        _priority = 900;
    }

    public override void Setup()
    {
        CellModel[] purpleElements = Engine.Instance.GetActiveCells(_grid, VerifyPurpleElement, false);
        hasAnyPurpleElementOnBoard = purpleElements != null;
    }

    private bool VerifyPurpleElement(CellModel cell)
    {
        return cell.HasElement() && cell.element.IsJellyOrMarkedJelly && cell.element.color == ElementColor.Purple;
    }

    public override int GetCellPriority(CellModel cell, CellModel fishCell)
    {
        if(cell.HasElement() && cell.element.type == ElementType.PopcornBucket)
        {
            if (hasAnyPurpleElementOnBoard)
            {
                // One below 900 makes bucket cells sort after cells that other finders score at
                // 900, for example 2899 against 2900 when both cells are unmarked.
                return _priority - 1;
            }
            else
            {
                return _priority;
            }
        }

        return -1;
    }
}
