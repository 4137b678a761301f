/*
 * Sways the target into place about z with shrinking swings. After delayTime it is turned 22.2
 * degrees past its starting z angle. It then swings to -6.5, +5.55 and -3.7 relative to the start
 * over 0.2, about 0.267 and about 0.233 seconds. Finally it returns to the starting rotation over
 * about 0.267 seconds, about 0.967 seconds after the delay, and calls FinishAction.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectPendantSwayShowAction : UIElementEffectBaseAction {
	
    public float delayTime = 0.0f;
    private MTActionState _action;

	public UIElementEffectPendantSwayShowAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);

		Vector3 euler_0 = target.localRotation.eulerAngles;
		// This step has a duration of 0, so the sway begins already turned by the largest offset.
		MTAction rotateTo1 = new MTRotateTo (0.0f, euler_0.x, euler_0.y, euler_0.z + 22.2f);
		MTAction rotateTo2 = new MTRotateTo (0.2f, euler_0.x, euler_0.y, euler_0.z - 6.5f);
		MTAction rotateTo3 = new MTRotateTo (0.26666668f, euler_0.x, euler_0.y, euler_0.z + 5.55f);
		MTAction rotateTo4 = new MTRotateTo (0.23333333f, euler_0.x, euler_0.y, euler_0.z - 3.7f);
		// The starting rotation is read before any step runs, so the sway ends exactly where it
		// began.
		MTAction rotateTo5 = new MTRotateTo (0.26666668f, target.localRotation);
		MTSequence sequence = new MTSequence (new MTDelayTime (delayTime)
		                                      , rotateTo1
		                                      , rotateTo2
		                                      , rotateTo3
		                                      , rotateTo4
		                                      , rotateTo5
		                                      , new MTCallFunc(() => FinishAction()));
        _action = target.gameObject.RunAction(sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
