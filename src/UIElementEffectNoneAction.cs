/*
 * Finishes at once: StartAction calls FinishAction right away and reports a duration of 0.
 */
using System;
using UnityEngine;

public class UIElementEffectNoneAction : UIElementEffectBaseAction {

	public UIElementEffectNoneAction() {}

	public override float StartAction (Transform target, Action finishCallback) {
		base.StartAction (target, finishCallback);
		FinishAction ();
		return 0f;
	}
}
