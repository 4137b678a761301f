/*
 * Fish combined with another element. Start picks the fish count or bomb type from the partner,
 * without calling the base Start, and plays a combine in which the partner scales to 0 over 0.7.
 * Update only counts time until 0.7, then OnCombineDone sets the delays, destroys the partner view
 * and launches the fish. From then on the base Update tracks arrivals.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class ElimFishOtherCmd : ElimFishCmd {

	private bool _isCombineDone;
	private ElementModel _otherElem;
	private Element _otherElemView;
	private float _timeCount;

	public ElimFishOtherCmd(ElementModel fish, ElementModel other, List<TargetFinder> finders)
		 : base(fish, finders)
	{
		_otherElem = other;
		_otherElemView = _gridView.GetElement(other);
	}

	public override void Start()
	{
		// Fish with fish gives 5 plain fish; a striped bomb gives 2 bar fish with its orientation;
		// a square bomb gives 2 square fish; anything else gives 2 plain fish.
		if (_otherElem.isFish)
		{
			_fishNum = 5;
		}else if (_otherElem.isStripedBomb)
		{
			_fishBombType = _otherElem.isVerticalBomb ? BombType.Vertical : BombType.Horizontal;
		}else if (_otherElem.isSquareBomb)
		{
			_fishBombType = BombType.Square;
		}

		_timeCount = 0f;

		Combine();
	}

	public override void Update( float deltaTime )
	{
		if(!_isCombineDone)
		{
			_timeCount += deltaTime;
			if(_timeCount >= 0.7f)
				OnCombineDone();
			// Returning here keeps the base Update, and its Done check, from running during the
			// combine.
			return;
		}

		base.Update(deltaTime);
	}

	private void Combine()
	{
		_isCombineDone = false;
		_otherElemView.RunActions(
			new MTScaleTo(0.7f, 0f)
		);
		//粒子效果相关
		Vector3 combinePos = new Vector3((float)_element.col, (float)_element.row, 0f);
		EffectController.Current.ShowCommonCombination(combinePos);
	}

	private void OnCombineDone()
	{
		_isCombineDone = true;
		_timeCount = 0f;
		_elementView.OnHPChange();
		Engine.Instance.SetCellRecvDelayTime (_element.range, 0.334f);
		Engine.Instance.SetCellRecvDelayTime (_otherElem.range, 0.334f);
		_gridView.DestroyItem(_otherElemView, true);			//真正去掉组合元素，才能让鱼在垂直和水平时飞的条数是对的
		GenerateFishes();
	}

}
