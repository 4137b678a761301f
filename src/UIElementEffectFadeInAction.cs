/*
 * Grows and fades the target into view. After delayTime, it scales from 90% of its starting local
 * scale back to that scale while fading in, both over 0.1 seconds, then calls FinishAction.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectFadeInAction : UIElementEffectBaseAction {

	public float delayTime = 0f;
	private MTActionState _action;
    private Transform _target;

	public UIElementEffectFadeInAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);

        _target = target;
		Vector3 localScale_0 = target.localScale;
		// The target starts invisible and slightly shrunk, so the parallel scale and fade have a
		// state to animate from.
		target.transform.localScale = localScale_0 * 0.9f;
        target.setOpacity(0f);
		MTAction scaleTo = new MTScaleTo (0.1f, localScale_0);
		MTAction fadeTo_0 = new MTFadeIn (0.1f);
		MTSequence sequence = new MTSequence (new MTDelayTime (delayTime)
		                                      , new MTSpawn (scaleTo, fadeTo_0)
		                                      , new MTCallFunc (() => FinishAction ()));
		_action = target.gameObject.RunAction (sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        // Stopping early forces full opacity, so the element is not left invisible from the hidden
        // start state.
        if (_target != null)
        {
            _target.setOpacity(1f);
        }
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
