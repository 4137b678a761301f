/*
 * Detonates a list of bombs one at a time on a timer. For each bomb it eliminates the bomb's cell,
 * shows the score popup and starts side eliminations. Start orders the list, Update takes bombs
 * from its end, and the command finishes once the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerBombCmd : BaseCommand
{
	private float _timer;
	private float _interval;
	private List<ElementModel> elementBombList;
	private GridModel _grid;

	public TriggerBombCmd(List<ElementModel> elementsToBoom, float interval)
	{
		_timer = 0;
		_interval = interval;
		elementBombList = elementsToBoom;
		_grid = LevelController.Current.level.currentGrid;
	}

	public override void Start()
	{
		base.Start();

		// The comparator puts timed bombs after the others; because Update takes from the end of
		// the list, timed bombs go off first.
		elementBombList.Sort((x, y) =>
		{
			bool isXTimedBomb = x.subType == (int)BombType.TimedBomb;
			bool isYTimedBomb = y.subType == (int)BombType.TimedBomb;

			if (isXTimedBomb && !isYTimedBomb) return 1;
			if (!isXTimedBomb && isYTimedBomb) return -1;
			return 0;
		});
	}

	public override void Update(float deltaTime)
	{
		base.Update(deltaTime);

		if (elementBombList.Count == 0)
		{
			Done();
			return;
		}

		_timer -= deltaTime;
		// _timer starts at 0, so the first bomb fires on the first Update. A dead or
		// elimination-locked element is dropped without resetting the timer, so the next bomb is
		// tried on the following frame.
		if (_timer < 0)
		{
			ElementModel elem = elementBombList[elementBombList.Count - 1];
			elementBombList.RemoveAt(elementBombList.Count - 1);

			if (!elem.isDead && !elem.isElimLocked)
			{
				CellModel cell = _grid.GetCellAt(elem.row, elem.col);
				// The color is read before EliminateCell so the popup shows the cell's color as it
				// was before it blew.
				ElementColor showedColor = cell.showedColor;
				var score = Engine.Instance.EliminateCell(cell, ElimSource.Undefined, false, null);

				EffectController.Current.ShowElimScore(cell.row, cell.col, score, showedColor, 1);
				Engine.Instance.StartSideEliminate();

				_timer = _interval;
			}
		}
	}
}
