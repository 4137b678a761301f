/*
 * Describes one element's move to a target cell, with a direction and whether it animates.
 */
using UnityEngine;

public class MoveElementInfo
{
    public ElementModel element;
    public CellModel targetCell;
    public Vector2 direction;
    public bool needAnim;
    private CellModel _generatorCell;

    public MoveElementInfo(ElementModel element, CellModel targetCell, Vector2 direction, bool needAnim)
    {
        this.element = element;
        this.targetCell = targetCell;
        this.direction = direction;
        this.needAnim = needAnim;
    }

    /// <summary>
    /// The constructor does not set this, so it stays null until assigned.
    /// </summary>
    public CellModel generatorCell
    {
        get { return _generatorCell; }
        set { _generatorCell = value; }
    }
}
