/*
 * Snaps the target down to 85% of its current local scale, then scales it back up to that original
 * scale over 0.1 seconds and calls FinishAction, returning the sequence duration.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectClickUpAction : UIElementEffectBaseAction {
    private MTActionState _action;

	public UIElementEffectClickUpAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);
		
		// The scale is read before it is shrunk, so the tween ends at the original size: a scale
		// of 1 jumps to 0.85 and grows back to 1.
		Vector3 localScale_0 = target.localScale;
		target.localScale = localScale_0 * 0.85f;
		
		MTSequence sequence = new MTSequence(new MTScaleTo (0.1f, localScale_0), new MTCallFunc (() => FinishAction()));
		_action = target.gameObject.RunAction (sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
