/*
 * Fires a group of popcorn buckets. Start plays each bucket's trigger animation, resets its
 * trigger cooldown and plays the spray sound. After a 0.3 s delay, Update launches popcorn from
 * each bucket toward replaceable target cells and finishes in the same frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerPopcornBucketCmd : BaseCommand
{
	private Grid _grid;
	private List<CellModel> _triggeredPopcorns;
	private float _delay;

	public TriggerPopcornBucketCmd(List<CellModel> popcorns)
	{
		_triggeredPopcorns = popcorns;
		_grid = LevelController.Current.currGridView;
	}

	public override void Start()
	{
		base.Start();

		var popcorns = _triggeredPopcorns;
		_delay = 0.3f;

		for (int i = 0; i < popcorns.Count; ++i)
		{
			var popcornElem = popcorns[i].element;
			var popcornElemView = _grid.GetElement(popcornElem);
			// A missing view only skips the animation; the cooldown is still reset.
			if (popcornElemView != null)
			{
				popcornElemView.ShowTriggerAnim();
			}
			popcornElem.ResetTriggerCD();
		}

		SoundManager.Instance.BucketSprayOut();
	}

	public override void Update(float deltaTime)
	{
		base.Update (deltaTime);

		_delay -= Time.deltaTime;
		if (_delay < 0)
		{
			StartFly();
			Done();
		}
	}

	private void StartFly()
	{
		var popcorns = _triggeredPopcorns;
		for (int i = 0; i < popcorns.Count; ++i)
		{
			var popcornElem = popcorns[i].element;
			// The engine chooses up to the bucket's configured spawn number of target cells; a
			// null result means this bucket launches nothing.
			CellModel[] spawns = Engine.Instance.GetReplaceablePopcornTarget(popcornElem.position, GameConfig.GetSpawnNumber(ElementType.PopcornBucket));

			if (spawns != null)
			{
				for (int j = 0; j < spawns.Length; ++j)
				{
					var target = spawns[j];

					// 总时长为约0.6s，注意在fly时间控制在0.5s
					Vector2 fromPos = new Vector2(popcornElem.position.col, popcornElem.position.row + 0.5f);
					var duration = EffectController.Current.PopcornFlyCurve(fromPos, target.pos);
					// One frame is taken off the flight time before it is handed to ChangePopcorn
					// as the conversion delay.
					duration -= Time.deltaTime;
					Engine.Instance.ChangePopcorn(target.element, duration);
				}
			}

		}
	}
}
