/*
 * Runs a square bomb explosion within a single Update, then finishes at once. It plays the effect
 * and eliminates the borders in the 3x3 rect around the cell. It then eliminates the adjacent
 * cells plus the centre, sums their scores into one score display and starts side elimination.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElimSquareOnceCmd : BaseCommand {

	private CellModel _jamSourceCell;
	private CellModel _cell;

	public ElimSquareOnceCmd(CellModel cell, int power = 1, CellModel jamSource = null)
	{
		_cell = cell;
		_jamSourceCell = jamSource;
	}

	public override void Update( float deltaTime ) 
    {
		base.Update( deltaTime );

		Boom();
		Done();
	}

	private void Boom()
    {  
		PlayEffect();

		int score = 0;
		ElementColor col = _cell.showedColor;
		Engine engine = Engine.Instance;

		//爆掉当前格子周围的边框
		List<BorderModel> borders = engine.grid.GetRectBorders(_cell.row - 1, _cell.row + 1,
			_cell.col - 1, _cell.col + 1, true);
		int count = 0, subTotal = borders.Count;
		for (; count < subTotal; count++)
		{
			engine.EliminateBorder (borders [count]);
		}

		//爆掉当前格子周围的格子
		List<CellModel> targetCells = Engine.Instance.GetAdjacentCells(_cell.row, _cell.col, 1, 0, 
			null, true, true, 1);
        // The per-cell elimination loop uses the jam source cell, not the exploding cell, as the
        // source argument.
        targetCells.Add(_cell);//要把触发元素的格子也加上
		for (int i = 0, total = targetCells.Count; i < total; i++)
        {
			CellModel tCell = targetCells[i];
            score += engine.EliminateCell(tCell, ElimSource.Bomb, false, _jamSourceCell);
			Engine.Instance.SetCellRecvDelayTime( tCell, 0.5f);//跳动消除
		}

		EffectController.Current.ShowElimScore(_cell.row, _cell.col, score, col, 6);
		Engine.Instance.StartSideEliminate();
	}

	private void PlayEffect()
	{
        ElementColor effColor = ElementColor.Blue;

        // The effect color falls back to Blue unless the cell holds a live element with a color.
        if(_cell.element != null && !_cell.element.isDead && _cell.element.color != ElementColor.None)
        {
            effColor = _cell.element.color;
        }
        EffectController.Current.ShowSBombEffect(effColor, _cell.row, _cell.col);
        SoundManager.Instance.QuadSquareBombExplode();
	}

}
