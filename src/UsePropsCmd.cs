/*
 * Applies a prop to a target cell. The constructor picks a delay for each prop type. Start passes
 * the prop to the engine with that delay and a Done callback, plays the prop's effects, and also
 * schedules Done after the same delay. For the spoon, Done first has the engine apply the spoon to
 * the target and then finishes.
 */
using QuabeRex.Actions;
using QuabeRex.Utils;
using UnityEngine;

public class UsePropsCmd : BaseCommand
{
	private CellModel _target;
	private float _delay;
	private PropsType _propType;
	/// <summary>
	/// Holds the child effect object of the latest color bomb use; each color bomb replaces it.
	/// </summary>
	public static GameObject ColorView;

	public UsePropsCmd(CellModel target, PropsType curType)
	{
        _target = target;
        _propType = curType;
        // Delays: Spoon 1.3 s, Cross 0.8 s, ColorBomb 0.4 s, Add5Moves 0.1 s, and 0 for any other
        // prop.
        switch (curType)
		{
			case PropsType.Spoon:
				_delay = 1.3f;
				break;

			case PropsType.ColorBomb:
				_delay = 0.4f;
				break;

			case PropsType.Cross:
				_delay = 0.8f;
				break;

			case PropsType.Add5Moves:
				_delay = 0.1f;
				break;

			default:
				_delay = 0f;
				break;
		}
	}

	public override void Start()
	{
		base.Start();

		Engine.Instance.TriggerProp(_target, _propType, Done, _delay);
		PlayPropsAnim();

		// Independently of the engine callback, Done is queued to run after the same delay.
		var deleyAnim = new MTDelayTime(_delay);
		MTCallFunc callBack = new MTCallFunc(Done);
		MTActionManager.RunActions(deleyAnim, callBack);
	}
	
	protected override void Done()
	{
		if (_propType == PropsType.Spoon)
		{
			Engine.Instance.DoUseSpoon(_target);
		}

		base.Done();
	}

	private void PlayPropsAnim()
	{
		GameObject childEffectObj = null;
		GameObject parentEffectObj = null;
		float duration1 = 0f;   //动画1显示时间
		float duration2 = 0f;   //动画2显示时间
		//不同特效的偏移值
		float itemZPos = 0f;        
		float itemEffectZPos = -1f;

		// Container for both effect objects; it is destroyed after 3 s, which also removes any
		// child still alive.
		GameObject parent = new GameObject("parent");
		
		if (_propType == PropsType.Spoon)
		{
			childEffectObj = AssetUtility.CreateUsePropAnim("item0");
			duration1 = 1.5f;
			duration2 = 2f;
			parentEffectObj = AssetUtility.InstantiatePrefab("Effects/Particle/item0/item0");
			SoundManager.Instance.UsePropSpoon();
		}
		else if (_propType == PropsType.Cross)
		{
			childEffectObj = AssetUtility.CreateUsePropAnim("item1");
			duration1 = 1.5f;
			duration2 = 2f;
			parentEffectObj = AssetUtility.InstantiatePrefab("Effects/Particle/item1/item1");
		}
		else if (_propType == PropsType.ColorBomb)
		{
			childEffectObj = AssetUtility.CreateUsePropAnim("item2_a");
			duration1 = 3.43f;
			duration2 = 2f;
			// The color bomb's child effect also gets its own destroy after 1.7 s, on top of the
			// generic one after duration1.
			ColorView = childEffectObj;
			float note2Duration = 1.70f;
			childEffectObj.RunActions(new MTDelayTime(note2Duration), new MTDestroy());
			parentEffectObj = AssetUtility.InstantiatePrefab("Effects/Spine/item2");
			parentEffectObj.ShowSpineAnim("item2");
			itemZPos = -5f;
			SoundManager.Instance.UsePropColorBomb();
		}
		//子效果创建
		childEffectObj.transform.SetParent(parent.transform);
		// Only the Spoon, Cross and ColorBomb branches create effect objects; both are put under
		// the container before their timers start.
		parentEffectObj.transform.SetParent(parent.transform);

		//启动动画，回收动画
		parent.RunActions(
			new MTDelayTime(3f),
			new MTDestroy());
		childEffectObj.RunActions(
			new MTDelayTime(duration1),
			new MTDestroy());
		Transform effectsHolder = EffectController.Current.gridEffectsHolder;

		Transform childEffTran = childEffectObj.transform;
		childEffTran.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		// Effects are placed in grid units, with the column as x and the row as y. The z values
		// are 0 (or -5 for the color bomb) for the child and -1 for the particle effect, which
		// sets their depth order.
		childEffTran.localPosition = new Vector3(_target.col, _target.row, itemZPos);
		TransformUtil.AddChild(effectsHolder, parent.transform, false);

		parentEffectObj.RunActions(
			new MTDelayTime(duration2),
			new MTDestroy());
		Transform parEffTran = parentEffectObj.transform;
		parEffTran.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		parEffTran.localPosition = new Vector3(_target.col, _target.row, itemEffectZPos);
	}

	public override string ToString()
	{
		return "UsePropsCmd";
	}
}
