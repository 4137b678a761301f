using System.Collections.Generic;

/// <summary>
/// A chain of conveyor cells that move together.
/// </summary>
public class ConveyorBelt
{
    public bool isActive;
    public List<CellModel> conveyorCells = new List<CellModel>();
}
