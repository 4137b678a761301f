/*
 * Waits for a lawnmower element to get ready, then removes its cell. The view is looked up once in
 * the constructor, and Update polls it every frame until it reports ReadToRun.
 */
using UnityEngine;

public class DelayElimLawnmower : BaseCommand
{
    CellModel _cell;
    ElementLawnmower _lawnmower;

	public DelayElimLawnmower(CellModel cell)
        :base()
    {
        _cell = cell;
        var grid = LevelController.Current.currGridView;
        _lawnmower = grid.GetElement(cell.element) as ElementLawnmower;
    }

    public override void Update(float deltaTime)
    {
        if (_isDone) return;

        base.Update(deltaTime);
        if (_lawnmower.ReadToRun)
        {
            // Invincibility is cleared and hp is forced to 1 before eliminating, so this one
            // elimination can remove the lawnmower.
            _lawnmower.element.isInvincible = false;
            _lawnmower.element.hp = 1;
            Engine.Instance.EliminateCell(_cell, ElimSource.None, false, null, null);
            Done();
        }
    }
}
