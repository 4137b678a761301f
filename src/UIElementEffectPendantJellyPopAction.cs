/*
 * Pops the target in from zero scale with a wobble. After delayTime, five eased scale steps
 * overshoot and undershoot its original x and y scale before settling on it, then FinishAction
 * runs.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectPendantJellyPopAction : UIElementEffectBaseAction {
	
    public float delayTime = 0f;
    private MTActionState _action;

	public UIElementEffectPendantJellyPopAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);

		// The original scale is captured first because the target is collapsed to zero next, and
		// every step is computed from this captured value.
		Vector3 localScale_0 = target.localScale;
		target.transform.localScale = Vector3.zero;
		// Each step sets z to 1.0 instead of scaling the original z. The steps last 0.2 + 0.0833 +
		// 0.0833 + 0.125 + 0.167, about 0.658 seconds in total. For an original (2, 2), x and y
		// run (2.2, 2.1), (1.9, 1.7), (2, 2.1), (1.9, 1.9), then (2, 2).
		MTAction scaleTo1 = new MTEaseIn(new MTScaleTo(0.2f, 1.1f * localScale_0.x, 1.05f * localScale_0.y, 1.0f), 1.0f);
		MTAction scaleTo2 = new MTEaseIn(new MTScaleTo(0.0833f, 0.95f * localScale_0.x, 0.85f * localScale_0.y, 1.0f), 1.0f);
		MTAction scaleTo3 = new MTEaseIn(new MTScaleTo(0.0833f, 1.0f * localScale_0.x, 1.05f * localScale_0.y, 1.0f), 1.0f);
		MTAction scaleTo4 = new MTEaseIn(new MTScaleTo(0.125f, 0.95f * localScale_0.x, 0.95f * localScale_0.y, 1.0f), 1.0f);
		MTAction scaleTo5 = new MTEaseIn(new MTScaleTo(0.167f, 1.0f * localScale_0.x, 1.0f * localScale_0.y, 1.0f), 1.0f);
		MTSequence sequence = new MTSequence (new MTDelayTime (delayTime)
		                                      , scaleTo1
		                                      , scaleTo2
		                                      , scaleTo3
		                                      , scaleTo4
		                                      , scaleTo5
		                                      , new MTCallFunc(() => FinishAction()));
        _action = target.gameObject.RunAction(sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
