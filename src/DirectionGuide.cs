/*
 * Shows players which way the board's cells flow by periodically spawning short-lived arrow
 * sprites along every chain that starts at a generator head. Update alternates between two phases:
 * it idles until the configured interval passes, then DrawDirection walks each qualifying chain
 * and schedules one delayed arrow per cell. It then waits out the longest chain's total delay
 * before idling again. Pause and Resume only gate the idle countdown. CheatShowDirection
 * separately places a colour-coded arrow on every directed cell in the active range, and each
 * arrow removes itself after 8 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuabeRex.Actions;

public class DirectionGuide : MonoBehaviour
{
	private bool _isRunning;
	private bool _isGuiding;
	private float _guidingTime;
	private float _timeCount;

	void Start()
	{
		_isRunning = true;
		_isGuiding = false;
		// The counter starts partway through the interval so the first guide shows about 3 seconds
		// after start; with an interval of 10 it starts at 7. An interval under 3 clamps the
		// counter to 0, so the first guide waits the full interval.
		_timeCount = Mathf.Max(0, GameConfig.DIR_INTERVAL - 3);
	}
	
	// Update is called once per frame
    void Update()
    {
		// While a guide is showing, the counter runs even when paused, so a guide that has started
		// always finishes. The counter is zeroed afterwards so the next idle phase waits a full
		// interval.
		if (_isGuiding) {
			//show direction
			_timeCount += Time.deltaTime;
			if(_timeCount >= _guidingTime) {
				_isGuiding = false;
				_timeCount = 0;
			}
			return;
		}
		if(!_isRunning) {
			return;
		}

		// The counter is only reset after the interval is reached, so time spent paused simply
		// stalls it rather than losing progress.
		_timeCount += Time.deltaTime;
		if (_timeCount >= GameConfig.DIR_INTERVAL) {
			_timeCount = 0;
			DrawDirection();
		}
	}

	public void Pause()
	{
		_isRunning = false;
	}
	
	public void Resume()
	{
		_isRunning = true;
	}

	private void DrawDirection()
	{
		// _guidingTime ends as the largest total delay among all chains. If no head qualifies it
		// stays 0, and the guide phase ends on the next frame.
		_guidingTime = 0;

		List<CellModel> heads = LevelController.Current.level.currentGrid.heads;
		for (int i = 0, max=heads.Count; i<max; ++i) {
			CellModel head = heads[i];
			// Only heads that have a generator and at least one following cell get arrows; lone
			// generator cells are skipped.
			if (head.HasGenerator() && head.next != null) {
				float delay = DrawAlongDirection(head);
				if(_guidingTime < delay) {
					_guidingTime = delay;
				}
			}
		}
		_isGuiding = true;
	}

	private float DrawAlongDirection(CellModel cell, int index=0)
	{
		// Each step down the chain adds 0.2 seconds, so the arrows ripple outward from the head;
		// the fourth cell (index 3) waits 0.6 seconds.
		float delay = index * 0.2f;
		DrawDirArrow(cell.row, cell.col, cell.direction, delay);
		if(cell.next != null) {
			return DrawAlongDirection(cell.next, index+1);
		} else {
			// The last cell's delay plus one second becomes this chain's duration. A four-cell
			// chain returns 0.6 + 1 = 1.6 seconds, which covers the arrow's 0.5-second fade in,
			// hold and fade out.
			return delay + 1;
		}
	}
	
	private void DrawDirArrow(int row, int col, Vector2 direction, float delay)
	{
		if(direction == Vector2.zero) {
			return;
		}
		if(!LevelController.Current.level.currentGrid.IsActiveCell(row, col)) {
			return;
		}
        float x=col,y=row;
        float r = 0;
		// The prefab points down at rotation 0. Up (y = 1) gives 180, down (y = -1) gives 0, right
		// (x = 1) gives 90 and left gives -90. Any other non-zero direction keeps rotation 0.
		if(direction == Vector2.up || direction == Vector2.down) {
            x=col;
			y=row;
			r = 90 + direction.y * 90;

        } else if(direction == Vector2.left || direction == Vector2.right) {
            x=col;
			y=row;
            r = direction.x * 90;
        }
        StartCoroutine(CreateArrow(delay, x, y, r));
    }
	
	private IEnumerator CreateArrow(float delay, float x, float y, float rotate)
	{
		yield return new WaitForSeconds(delay);
		// The arrow is created only after the delay and starts hidden. It then fades in, holds
		// briefly, fades out and destroys itself, so nothing needs to clean it up.
		GameObject obj = AssetUtility.InstantiatePrefab("Level/Grid/arrow_down");
		obj.Hide();
		obj.RunActions(new MTFadeIn(0.2f), new MTDelayTime(0.1f), new MTFadeOut(0.2f), new MTDestroy());
		Transform trans = obj.transform;
		trans.localPosition = new Vector3(x, y, -10);
		trans.localEulerAngles = new Vector3(0, 0, rotate);
		QuabeRex.Utils.TransformUtil.AddChild(transform, trans);
	}
	
	public void CheatShowDirection()
	{
		GridModel grid = LevelController.Current.level.currentGrid;
		var gridRange = grid.activeRange;
		// Both row and column bounds are inclusive, and null cells inside the range are skipped.
		for (int r = gridRange.minRow; r <= gridRange.maxRow; ++r) {
			for(int c = gridRange.minCol; c <= gridRange.maxCol; ++c) {
				CellModel cell = grid.cells[r][c];
				if(cell == null || cell.direction == Vector2.zero) {
					continue;
				}
				Vector2 direction = cell.direction;
				float r1 = 0;
				float x = 0;
				float y = 0;
				if(direction == Vector2.up || direction == Vector2.down) {
					x=c;
					y=r;
					r1 = 90 + direction.y * 90;
				} else if(direction == Vector2.left || direction == Vector2.right) {
					x=c;
					y=r;
					r1 = direction.x * 90;
				} else {
					MTDebug.LogError("Cell" + cell.pos + " has wrong direction:" + direction);
				}
				GameObject obj = AssetUtility.InstantiatePrefab("Level/Grid/arrow_down");
				obj.name = "cheatArrow_r"+r+"c"+c;
				obj.RunActions(new MTDelayTime(8), new MTDestroy());
				Transform trans = obj.transform;
				SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
				// Colour code: an enabled generator tints the arrow yellow-green (0.6, 1, 0), a
				// disabled generator tints it red, and a non-generator cell with a raw direction
				// tints it cyan. All other arrows stay white.
				float cr = 1, cg = 1, cb = 1;
				if (cell.HasGenerator()) {
					cb = 0;
					if (cell.generatorEnable) {
						cr = 0.6f;
					} else {
						cr = 1;
						cg = 0;
					}
				} else if (cell.rawDirection != Vector2.zero) {
					cr = 0;
				}
				sr.color = new Color(cr, cg, cb); 
				trans.localPosition = new Vector3(x, y, -10);
				trans.localEulerAngles = new Vector3(0, 0, r1);
				GridModel curGrid = LevelController.Current.level.currentGrid;
				// Head cells are doubled in width and tail cells in height, so a cell that is both
				// shows both stretches.
				if(curGrid.heads.Contains(cell)) {
					trans.localScale = new Vector3(2, trans.localScale.y, trans.localScale.z);
				}
				if(curGrid.tails.Contains(cell)) {
					trans.localScale = new Vector3(trans.localScale.x, 2, trans.localScale.z);
				}
				QuabeRex.Utils.TransformUtil.AddChild(transform, obj.transform);
			}
		}
	}
}
