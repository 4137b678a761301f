/*
 * Runs the spoon prop on one cell as a three-step state machine driven by Update. Step 0 waits 1.3
 * s while the spoon effect plays, then records the cell's obstacle, element and addition and
 * adjusts special elements. Step 1 eliminates the cell once per frame while a recorded layer can
 * still take a spoon hit. Step 2 finishes. Each layer's hit budget starts at 999, and
 * HandleSpecialElement lowers the element budget for elements that must take fewer hits.
 */
using UnityEngine;
using QuabeRex.Actions;

public class UseSpoonCmd : BaseCommand
{
	private CellModel _targetCell;
	private float _delay;
	private int _step;
	private ElementModel _markElem;
	private ObstacleModel _markObstacle;
	private AdditionModel _markAddition;

	/// <summary>
	/// Hit budgets for each layer, decremented on every check in HasTargetToHit; 999 lets a layer
	/// be hit until it is gone.
	/// </summary>
	private int hitAdditionMax;
	private int hitObstacleMax;
	private int hitElementMax;

	/// <summary>
	/// Static switch: when it is set and the game is in cheat mode, the spoon stops after one
	/// elimination.
	/// </summary>
	public static bool weaked = false;


    public UseSpoonCmd(CellModel cell)
	{
		_targetCell = cell;
		_delay = 1.3f;

		hitAdditionMax = hitObstacleMax = hitElementMax = 999;

		_step = 0;

		// 不需要回退的元素引用
		_markElem = null;
		_markObstacle = null;
		_markAddition = null;
	}

	public override void Start()
	{
		base.Start();

		PlaySpoonAnim();
	}

	public override void Update(float deltaTime)
	{
		base.Update(deltaTime);

		// Step 0 counts down the delay, step 1 hits once per frame, and any other step finishes.
		if (_step == 0)
		{
			_delay -= deltaTime;
			if (_delay < 0)
			{
				StartBoom ();
				SoundManager.Instance.UsePropSpoon();

				_step = 1;
			}
		}
		else if (_step == 1)
		{
			Booming();
		}
		else
		{
			Done();
		}
	}

	private void PlaySpoonAnim()
	{
		GameObject childEffectObj = null;
		GameObject parentEffectObj = null;
		float duration1;   //动画1显示时间
		float duration2;   //动画2显示时间
		//不同特效的偏移值
		float itemZPos = 0f;
		float itemEffectZPos = -1;

		GameObject parent = new GameObject("parent");

		childEffectObj = AssetUtility.CreateUsePropAnim("item0");
		duration1 = 1.5f;
		duration2 = 2f;
		parentEffectObj = AssetUtility.InstantiatePrefab("Effects/Particle/item0/item0");

		//子效果创建
		childEffectObj.transform.SetParent(parent.transform);
		parentEffectObj.transform.SetParent(parent.transform);

		//启动动画，回收动画
		parent.RunActions(
			new MTDelayTime(3f),
			new MTDestroy());
		childEffectObj.RunActions(
			new MTDelayTime(duration1),
			new MTDestroy());
		parentEffectObj.RunActions(
			new MTDelayTime(duration2),
			new MTDestroy());

		Transform parEffTran = parentEffectObj.transform;
		parEffTran.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		parEffTran.localPosition = new Vector3(_targetCell.col, _targetCell.row, itemEffectZPos);

		Transform childEffectObjTran = childEffectObj.transform;
		childEffectObjTran.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		childEffectObjTran.localPosition = new Vector3(_targetCell.col, _targetCell.row, itemZPos);

		// The container is reset to unit scale at the holder's origin, so the children's grid-unit
		// positions map straight onto the grid.
		parent.transform.SetParent(EffectController.Current.gridEffectsHolder);
		parent.transform.localScale = Vector3.one;
		parent.transform.localPosition = Vector3.zero;
	}

	private void StartBoom()
	{
		CameraShake.Current.StartShake();

		// Records the objects present at impact; only these exact objects are hit later, so
		// anything that moves into the cell afterwards is left alone.
		_markObstacle = _targetCell.obstacle;
		_markElem = _targetCell.element;
		_markAddition = _targetCell.addition;

		HandleSpecialElement();
	}
    
	/// <summary>
	/// Prepares special elements so one spoon use finishes or triggers them, either by changing
	/// their state or by lowering hitElementMax.
	/// </summary>
	private void HandleSpecialElement()
	{
		if (_markElem != null)
		{
			if (_markElem.isColorBomb || _markElem.type == ElementType.EndlessWell)
			{
				// Color bombs and endless wells take exactly one spoon hit.
				hitElementMax = 1;
			}
			else if (_markElem.type == ElementType.Alternater)
			{
                if (_markElem.isInvincible)
                {
                    _markElem.isInvincible = false;
                }
            }
            else if (_markElem.type == ElementType.MiceBox || _markElem.type == ElementType.AntiqueBox)
			{
				// Boxes drop to one hp so the next hit destroys them.
				_markElem.hp = 1;
			}
			else if (_markElem.IsJellyOrMarkedJelly && _markElem.color == ElementColor.MagicMirror)
			{
				// A magic-mirror jelly is converted into a blast bomb before the hit.
				_markElem.type = ElementType.Bomb;
				_markElem.subType = (int)BombType.BlastBomb;
			}
			else if (_markElem.type == ElementType.Umbrella)
			{
				_markElem.hp = 1;

				// Marks every color the umbrella still wanted as collected, so with hp 1 it
				// completes on the hit.
				foreach (ElementColor c in _markElem.umbrellaColorsToGet)
				{
					_markElem.umbrellaColorsGot.Add(c);
				}
				_markElem.umbrellaColorsToGet.Clear();

			}
			else if (_markElem.type == ElementType.Door)
			{
				LevelController.Current.currGridView.model.UseSpoonOnDoor(_markElem);
			}
			else if (_markElem.type == ElementType.Lamp)
			{
				// A lamp already at hp 1 takes no spoon hit; otherwise it takes one.
				if (_markElem.hp == 1)
				{
					hitElementMax = 0;
				}
				else
				{
					hitElementMax = 1;
				}
			}
			else if (_markElem.type == ElementType.Telephone)
			{
				_markElem.isInvincible = false;
			}
			else if (_markElem.type == ElementType.Lawnmower)
			{
				// The lawnmower takes no direct hit. Instead the grid model is told a spoon was
				// used on it, and its view's progress is filled.
				hitElementMax = 0;
				LevelController.Current.currGridView.model.UseSpoonOnLawnmower(_markElem);
				(LevelController.Current.currGridView.GetElement(_markElem) as ElementLawnmower).FullProgressValue();
			}
			else if (_markElem.type == ElementType.TrainCarriage)
			{
				// A train carriage takes no direct hit; the whole toy train is eliminated instead.
				hitElementMax = 0;
				LevelController.Current.currGridView.toyTrain.Eliminate();
			}
		}
	}

	private void Booming()
	{
		if (HasTargetToHit())
		{
            Engine attacher = Engine.Instance;
            attacher.EliminateCell(_targetCell, ElimSource.Spoon, false);
            attacher.StartSideEliminate();

            // Each frame makes at most one elimination; the cheat switch can end the loop after
            // the first.
            if (GameManager.Instance.IsCheat && weaked) _step = 2;
        }
		else
		{
			_step = 2;
		}
	}

	private bool HasTargetToHit()
	{
		ObstacleModel obst = _targetCell.obstacle;
		// Layers are checked in order obstacle, element, addition. A layer counts only if it is
		// still the same recorded object and still accepts the spoon.
		if ((obst != null) && (obst == _markObstacle) && (obst.CanUseProp(PropsType.Spoon)))
		{
			// Post-decrement spends budget even on a failed check: with a budget of 1 the first
			// check passes and leaves 0; with 0 it fails and leaves -1, and the element or
			// addition check is tried next.
			if (hitObstacleMax-- > 0) return true;
		}

		ElementModel elem = _targetCell.element;
		if ((elem != null) && (elem == _markElem) && (elem.CanUseProp(PropsType.Spoon)))
		{
			if (hitElementMax-- > 0) return true;
		}

		AdditionModel addi = _targetCell.addition;
		if ((addi != null) && (addi == _markAddition) && (addi.CanUseProp(PropsType.Spoon)))
		{
			if (hitAdditionMax-- > 0) return true;
		}

		return false;
	}

	protected override void Done()
	{
		base.Done();
	}
}
