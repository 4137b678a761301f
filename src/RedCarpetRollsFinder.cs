/*
 * Setup sets the priority to 900 and counts active red carpet cells. Red carpet roll cells then
 * score 890 while any carpet remains, and 900 otherwise; other cells get -1.
 */
using UnityEngine;

public class RedCarpetRollsFinder : TargetFinder
{
    private const int RED_CARPET_ROLLS_PRIORITY = 900;
    private int _redCarpetCount;

    public RedCarpetRollsFinder() { }
   
    private GridModel CurGridModel { get { return LevelController.Current.level.currentGrid; } }
    
    public override void Setup()
    {
        // The priority is assigned here, not in the constructor, so _priority stays 0 until the
        // first Setup.
        Priority = RED_CARPET_ROLLS_PRIORITY;
        CellModel[] eligibleCells = Engine.Instance.GetActiveCells(CurGridModel, RedCarpetModel.VerifyFilter, false);
        _redCarpetCount = eligibleCells == null ? 0 : eligibleCells.Length;
    }

    public override int GetCellPriority(CellModel cell, CellModel fishCell)
    {
        if(ElementModel.VerifyRedCarpetRollsFilter(cell))
        {
            int tempGap = _redCarpetCount > 0 ? -10 : 0;
            return _priority + tempGap;
        }

        return -1;
    }
}
