/*
 * Shrinks the target to 85% of its current local scale over the base class's time, then calls
 * FinishAction. StartAction returns the sequence's duration, and StopAction halts the running
 * sequence through the stored state.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectClickDownAction : UIElementEffectBaseAction {
	private MTActionState _action;

	public UIElementEffectClickDownAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);
		Vector3 localScale_0 = target.localScale;
		MTSequence sequence = new MTSequence(new MTScaleTo(time, localScale_0 * 0.85f), new MTCallFunc(() => FinishAction()));
		_action = target.gameObject.RunAction (sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
