/*
 * Stamps the target in. It starts invisible at three times its local scale. After delayTime it
 * shrinks to 80%, bounces to 105% and settles at 100% of the original while fading in over 0.1
 * seconds, then calls FinishAction.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectTagAction : UIElementEffectBaseAction {
	
    public float delayTime = 0f;
    private MTActionState _action;

	public UIElementEffectTagAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);

		Vector3 originalScale_0 = target.localScale;
        target.transform.localScale = originalScale_0 * 3;
        target.setOpacity(0f);
		
		// Step lengths come from the base class's time. For time 0.15 the steps take 0.1, 0.15 and
		// 0.15 seconds, so scaling runs 0.4 seconds while the fade ends after 0.1.
		MTAction scaleTo1 = new MTScaleTo (time * 2.0f / 3.0f, originalScale_0 * 0.8f);
		MTAction scaleTo2 = new MTScaleTo (time, originalScale_0 * 1.05f);
		MTAction scaleTo3 = new MTScaleTo (time, originalScale_0);
        MTAction fadeIn = new MTFadeIn(0.1f);
		MTSequence sequence = new MTSequence (new MTDelayTime (delayTime)
		                                      , new MTSpawn(new MTSequence(scaleTo1, scaleTo2, scaleTo3), fadeIn)
		                                      , new MTCallFunc(() => FinishAction()));
        _action = target.gameObject.RunAction(sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
