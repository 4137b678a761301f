/*
 * Setup runs a memoized depth-first search from each music note cell toward exits. It caches
 * whether each visited cell can reach an exit through GetNextCellsForMusicNote without crossing a
 * blocking border. Cells that reach an exit score 900, and the recorded first cell scores 901. A
 * countdown of 10000 calls per Setup bounds the search.
 */
using UnityEngine;
using System.Collections.Generic;

//在音符到最近出口之间的路径上找当前可消除的块，避免消音乐传送带不方便
public class ExitMusicNoteFinder : TargetFinder
{
	private Dictionary<CellModel, bool> _cellsBetweenMusicNotesAndExits;
	private CellModel _firstCellUnderMusicNote;

    GridModel _grid;

	private int _infiniteLoop;

	public ExitMusicNoteFinder()
	{
		_priority = 900;
        _grid = LevelController.Current.level.currentGrid;
        _cellsBetweenMusicNotesAndExits = new Dictionary < CellModel, bool> ();
	}

	public override void Setup()
	{
		// Get cells between music notes and their closet exits.
        _cellsBetweenMusicNotesAndExits.Clear();
		CellModel[] activeCells =  Engine.Instance.GetActiveCells(_grid, ElementType.MusicNote, ElementColor.None);
		if (activeCells == null)
			return ;

		_infiniteLoop = 10000;
		_firstCellUnderMusicNote = null;

		int total = activeCells.Length;
		for (int j = 0; j < total; j++) {
			// help stays true only until a first cell has been recorded, so that cell comes from
			// the first note whose path yields one.
			bool help = (_firstCellUnderMusicNote == null);
			CacheEligibleCellsFromMusicNoteToExit(activeCells[j], help);
		}
	}

	public override int GetCellPriority(CellModel cell, CellModel fishCell) {
		bool pathFound = false;
		if (_cellsBetweenMusicNotesAndExits.TryGetValue (cell, out pathFound))
		{
			if(pathFound)
			{
				int gap = (_firstCellUnderMusicNote == cell) ? 1 : 0;
				return _priority + gap;
			}
		}

        return -1;
	}

	// Try to find out path from cells with music notes on it to closet exit point.
	private bool CacheEligibleCellsFromMusicNoteToExit(CellModel cell, bool help = false)
	{
		if( --_infiniteLoop < 0) {
			MTDebug.LogError("infiniteLoop found on musicNoteFinder!!!!");
			return false;
		}

		bool pathFound = false;
		//如果格子保存过就不再计算了
		if (_cellsBetweenMusicNotesAndExits.TryGetValue (cell, out pathFound))
			return pathFound;
		
		//到达终点了，返回成功
		if (cell.isExit)
		{
			_cellsBetweenMusicNotesAndExits.Add (cell, true);
			return true;
		}

		List<CellModel> nextCells = Engine.Instance.GetNextCellsForMusicNote (cell);
		// Iterates backwards so that RemoveAt does not skip the entry after a removed one.
		for (int i = nextCells.Count - 1; i > -1; i--) {
			if (_grid.IsBorderBlock (cell, nextCells [i]))
				nextCells.RemoveAt (i);
		}

		for (int k = 0; k < nextCells.Count; k++) {
			//下一个格子能到达出口
			if (CacheEligibleCellsFromMusicNoteToExit (nextCells [k], help))
			{
				_cellsBetweenMusicNotesAndExits.Add (cell, true);
				// Assignments happen while the recursion unwinds, so the last one wins. That makes
				// the result the qualifying next cell closest to the note.
				if (help && ElimFireWorkCmd.VerifyFireWorkTargetFilter (nextCells [k]))
				{
					_firstCellUnderMusicNote = nextCells [k];
				}

				return true;
			}
		}

		_cellsBetweenMusicNotesAndExits.Add (cell, false);
		return false;
	}

}
