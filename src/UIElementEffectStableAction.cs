/*
 * Leaves the target untouched and only waits delayTime before calling FinishAction, so the
 * reported duration is just that wait.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectStableAction : UIElementEffectBaseAction {
	
    public float delayTime = 0f;
    private MTActionState _action;

	public UIElementEffectStableAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);
		
		// Even with delayTime 0, FinishAction is reached through the running sequence, not called
		// inside StartAction as the None effect does.
		MTSequence sequence = new MTSequence (new MTDelayTime (delayTime)
		                                      , new MTCallFunc(() => FinishAction()));
        _action = target.gameObject.RunAction(sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
