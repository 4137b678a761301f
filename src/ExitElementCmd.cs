/*
 * Lifts an element's view off the grid into the UI effects holder, plays its show animation, and
 * after 0.5 s sends it, together with a flying particle, along a curve toward the target at
 * _targetIndex. The command itself finishes on its first Update, while the scheduled flight
 * continues on the view's own action queue.
 */
using UnityEngine;
using QuabeRex.Actions;
using QuabeRex.Utils;

public class ExitElementCmd : BaseCommand {
    private ElementModel _element;
    private Element _view;
    private int _targetIndex;
	
	private const float chandelier_anim_Show = 0.5f;

	public ExitElementCmd(ElementModel element,int targetIndex) {
        _element = element;
        _view = LevelController.Current.currGridView.GetElement(_element);
		_targetIndex = targetIndex;
    }

    public override void Start() {
        base.Start();

		_view.ShowStillAnim();
		// The view leaves the grid map and is reparented to the UI effects holder, the same holder
		// the flying particle uses, with its z reset to 0.
		LevelController.Current.currGridView.RemoveFromMap(_view);
		EffectController.Current.uiEffectsHolder.AddChild(_view.transform);
		_view.transform.SetPositionZ(0);
        _view.ShowAnim("show");

		_view.RunActions(
			new MTDelayTime(chandelier_anim_Show),
        	new MTCallFunc(FlyToTarget)	
		);
		
		SoundManager.Instance.MusicExit();
    }

    public override void Update(float deltaTime) {
        base.Update(deltaTime);
        Done();
    }

    protected override void Done() {
        base.Done();
    }

	private void FlyToTarget() {
		var flyAnim = AssetUtility.InstantiatePrefab("Effects/Particle/target/Chandelier_Flying",true,true);
		flyAnim.transform.SetParent(EffectController.Current.uiEffectsHolder);
		// The particle starts at the view's local position in the same holder, so both begin from
		// one point.
		flyAnim.transform.localPosition = new Vector3(_view.transform.localPosition.x,_view.transform.localPosition.y,0f);
        EffectController.Current.ExitElementFlyToTargetByCurve(_view.gameObject, _targetIndex);
        // The particle follows the same curve toward the same target index as the view.
        EffectController.Current.ExitElementFlyToTargetByCurve(flyAnim, _targetIndex, chandelier_anim_Show, false);
    }
	public override string ToString ()
	{
		return "ExitElementCmd";
	}
}
