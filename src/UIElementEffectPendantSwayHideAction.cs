/*
 * Swings the target about its z axis and back. It rotates to 7.5 degrees below its starting z
 * angle over act1Time, then to 16.9 above it over 0.2 seconds. It then returns to the starting
 * rotation over about 0.267 seconds and calls FinishAction.
 */
using System;
using UnityEngine;
using QuabeRex.Actions;

public class UIElementEffectPendantSwayHideAction : UIElementEffectBaseAction {
	
    /// <summary>
    /// act1Time has no initializer, so it is 0 and the first swing takes no time unless it is set.
    /// </summary>
    public float act1Time;
    private MTActionState _action;

	public UIElementEffectPendantSwayHideAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);

		Vector3 euler_0 = target.localRotation.eulerAngles;
		// Targets are absolute angles taken from the starting Euler z; a start of 0 gives -7.5,
		// then 16.9, then 0 again.
		MTAction rotateTo1 = new MTRotateTo (act1Time, euler_0.x, euler_0.y, euler_0.z - 7.5f);
		MTAction rotateTo2 = new MTRotateTo (0.2f, euler_0.x, euler_0.y, euler_0.z + 16.9f);
		MTAction rotateTo4 = new MTRotateTo (0.26666668f, target.localRotation);
		MTSequence sequence = new MTSequence(rotateTo1
		                                           , rotateTo2
		                                           , rotateTo4
		                                           , new MTCallFunc(() => FinishAction()));
        _action = target.gameObject.RunAction(sequence);
		return sequence.Duration;
	}

	public override void StopAction() {
        MTActionManager.StopAction(_action);
        _action = null;
	}
}
