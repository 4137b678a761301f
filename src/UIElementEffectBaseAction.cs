/*
 * Base for effect actions. StartAction stops any run, stores the finish callback and returns 0
 * seconds. FinishAction calls that callback and then StopAction, which subclasses override.
 */
using UnityEngine;
using System;

public class UIElementEffectBaseAction : MonoBehaviour
{
	protected Action _finishCallback;
	public float time = 0.15f;
	
	public virtual float StartAction (Transform target, Action finishCallback)
	{
		StopAction ();
		_finishCallback = finishCallback;
	
		return 0;
	}
	
	public virtual void StopAction ()
	{
		
	}
	
	protected virtual void FinishAction ()
	{
		if (_finishCallback != null)
			_finishCallback ();
		StopAction ();
	}
	
	protected virtual void OnDestroy ()
	{
		StopAction ();		
	}
}
