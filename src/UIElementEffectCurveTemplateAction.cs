/*
 * Drives a named curve template on the target. StartAction creates the template by name, copies
 * info into it, wires its end callback to FinishAction and its interrupt callback to StopAction,
 * flags it to execute and returns its Length.
 */
using System;
using UnityEngine;

public class UIElementEffectCurveTemplateAction : UIElementEffectBaseAction {
	public string name;
	public CurveTemplateInfo info;
	private CurveTemplate _currCurve = null;
    private Transform _target;

	public UIElementEffectCurveTemplateAction() {}

	public override float StartAction (Transform target, Action finishCallback = null) {
		base.StartAction (target, finishCallback);

        _target = target;
		_currCurve = AssetUtility.CreateCurveTemplate(name);
		// If no template is created for the name, StopAction clears state and a duration of 0 is
		// returned.
		if (_currCurve == null) {
			StopAction();
			return 0f;
		}
		_currCurve.info.SetInfo (info);
        _currCurve.endCallBack = FinishAction;
        _currCurve.interruptCallBack = StopAction;
        _currCurve.target = target;
		_currCurve.isExecute = true;
			
		return _currCurve.Length;
	}

	public override void StopAction() {
        // The execute flag is only cleared while the template still points at the target this
        // action started on; the reference is dropped either way.
        if (_currCurve != null && _target == _currCurve.target)
        {
            _currCurve.isExecute = false;
        }
        _currCurve = null;
	}
}
