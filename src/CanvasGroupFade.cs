/*
 * Fades a CanvasGroup linearly in or out over a set time, then runs an optional callback. A
 * fade-in starts from 0 and ends at the alpha seen in Awake, and a fade-out ends at 0.
 */
using UnityEngine;
using System;

public class CanvasGroupFade : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	float _alpValue;
	bool _action;
	float _targetAlpValue;
	float _changeAplSpeed;
	float _endTime;
	Action _actionCallBack;
	public float fadeInTime = 0.3f;
	public float fadeOutTime = 0.1f;

	public void FadeInAnim(Action actionCallBack = null)
	{
		if (canvasGroup != null) {
			// Ignored while a fade-in is running; a running fade-out is replaced.
			if (!_action || _changeAplSpeed < 0) {
				canvasGroup.alpha = 0;
				ActionAnim (_alpValue, actionCallBack);
			}
		}
	}

	public void FadeOutAnim(Action actionCallBack = null)
	{
		if (canvasGroup != null) {
			if (!_action || _changeAplSpeed > 0) {
				ActionAnim (0, actionCallBack);
			}
		}
	}

	public void StopActionAnim()
	{
		_action = false;
		Action callBack = _actionCallBack;
		_actionCallBack = null;
		if (callBack != null) {
			callBack ();
		}
	}

	public void ResetAlpha()
	{
		canvasGroup.alpha = _alpValue;
	}

	void ActionAnim(float targetAlpValue, Action actionCallBack)
	{
		// The callback of a fade that is cut short still runs here, before the new one is stored.
		StopActionAnim ();
		_actionCallBack = actionCallBack;

		float diff = targetAlpValue - canvasGroup.alpha;
		if (diff == 0) {
			StopActionAnim ();
			return;
		}

		_action = true;
		_targetAlpValue = targetAlpValue;
		float duration = diff > 0 ? fadeInTime : fadeOutTime;
		// Example: from 0 to 1 with fadeInTime 0.3 the rate is about 3.33 per second. The sign of
		// diff, not the calling method, picks the duration.
		_changeAplSpeed = diff / duration;
		_endTime = Time.time + duration;
	}

	void Awake()
	{
		if (canvasGroup == null) {
			canvasGroup = GetComponent<CanvasGroup> ();
		}
		if (canvasGroup == null) {
			canvasGroup = gameObject.AddComponent<CanvasGroup> ();
		}
		if (canvasGroup != null) {
			_alpValue = canvasGroup.alpha;
		}
	}

	void Update()
	{
		if (_action) {
			if (Time.time < _endTime) {
				canvasGroup.alpha += _changeAplSpeed * Time.deltaTime;
			} else {
				// Snaps to the target so that frame timing leaves no residue.
				canvasGroup.alpha = _targetAlpValue;
				StopActionAnim ();
			}
		}
	}
}
