/*
 * After delayTime, shrinks the target to 90% of its current local scale while fading it out, both
 * over 0.1 seconds, then calls FinishAction. Unlike the fade-in, StopAction does not restore
 * opacity.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectFadeOutAction : UIElementEffectBaseAction {

    public float delayTime = 0f;
    private MTActionState _action;

	public UIElementEffectFadeOutAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);
	
		// The end scale is computed at start, so a scale of 1.0 ends at 0.9.
		MTAction scaleTo = new MTScaleTo (0.1f, target.localScale * 0.9f);
		MTAction fadeTo_0 = new MTFadeOut (0.1f);
		MTSequence sequence = new MTSequence (new MTDelayTime (delayTime)
		                                      , new MTSpawn (scaleTo, fadeTo_0)
		                                      , new MTCallFunc (() => FinishAction ()));
        _action = target.gameObject.RunAction(sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
