/*
 * Gives 900 to cells holding a TrainTicket element, but only while the current grid's train model
 * is active; otherwise it returns -1.
 */
using UnityEngine;

public class TrainTicketFinder : TargetFinder
{
	public TrainTicketFinder()
	{
		_priority = 900;
    }

    // 优先消除 TrainTicket
    public override int GetCellPriority(CellModel cell, CellModel fishCell)
    {
       if (!LevelController.Current.currGridView.model.trainModel.IsActive())
            return -1;

        if (cell.HasElement() && cell.element.type == ElementType.TrainTicket)
        {
			return _priority;
		}

        return -1;
    }
}
