/*
 * Drives a UI element's show, hide, press and breathe effects through pluggable
 * UIElementEffectBaseAction components acting on one effect view. Awake picks the view and records
 * its original transform. TriggerAction rolls back the running action and that transform before
 * starting the next, and keeps the new action as _currAction until it reports finishing. Show and
 * hide block input while they play. A finished show re-enables input and may start an auto-hide
 * timer, a finished hide can deactivate the target, and a finished show or up press moves on to
 * breathe.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIElementEffect : MonoBehaviour
{
	//默认特效作用的对象名
	public static string UIElementEffectDefaultEffectViewName = "Content";

	//开启了UIElementEffectDefaultEffectViewName这个概念了，原Awake()里的特效作用对象在这里
	public Transform effectView;
	UnityEngine.Vector3 _scale;
	UnityEngine.Vector3 _position;
	UnityEngine.Vector3 _eulerAngles;
	public bool activeChange;
	public GameObject activeChangeTarget;

	public UIElementEffectBaseAction showAction;
	public UIElementEffectBaseAction hideAction;
	public UIElementEffectBaseAction downAction;
	public UIElementEffectBaseAction upAction;
	public UIElementEffectBaseAction breatheAction;

	/// <summary>
	/// Seconds a finished show stays up before HideAnim runs; zero or below turns auto-hide off,
	/// since Update only counts down a positive timer.
	/// </summary>
	public float autoHideTimeLength = -1;
	float _autoHideTimeLeft = -1;

	public Action<bool> actionFinishCallback; //参数interrupt代表播放过程是否会被下一个动作打断

	public Vector3 EffectViewOriginalLocalPosition {
		get{ return _position;}
	}

	public Vector3 EffectViewCurrLocalPosition {
		get{ 
			if(effectView!=null)
				return effectView.localPosition;
			return Vector3.zero;
		}
	}

	/// <summary>
	/// Compares by reference, so these report which slot the running action came from.
	/// </summary>
	public bool IsShowAction { 
		get {
			return _currAction != null && showAction == _currAction;
		}
	}

	public bool IsHideAction { 
		get {
			return _currAction != null && hideAction == _currAction;
		} 
	}

	public bool IsUpAction { 
		get {
			return _currAction != null && upAction == _currAction;
		} 
	}

	public bool IsDownAction { 
		get {
			return _currAction != null && downAction == _currAction;
		} 
	}

	public bool IsBreatheAction { 
		get {
			return _currAction != null && breatheAction == _currAction;
		} 
	}

	//恢复为完全没播放过的状态
	public void Reset()
	{
		StopEffect ();

		// Comes after StopEffect, because ending an interrupted show there starts the auto-hide
		// timer again.
		_autoHideTimeLeft = -1;

		if (activeChange) {
			activeChangeTarget.SetActive (false);
		}
	}
		
	//从当前状态转变回原始状态,并且会彻底终端掉一切动作，还原到原始状态
	public void StopEffect()
	{
		if (_currAction != null) {
			_currAction.StopAction ();
			ResetCurrAction (true);
		}

		if (effectView != null) {
			effectView.localScale = _scale;
			effectView.localPosition = _position;
			effectView.localRotation = Quaternion.Euler(_eulerAngles);
		}
	}

	UIElementEffectBaseAction _currAction;
	EventTriggerListener _listener;
	Selectable _selectable;
	public void SetSelectable(bool value)
	{
		if (_listener != null)
			_listener.enabled = value;
		if (_selectable != null)
			_selectable.interactable = value;
	}

	public bool IsSelectable()
	{
		// Only the press listener counts, so without TryDefaultSelectedAction presses never
		// trigger actions.
		if (_listener != null)
			return _listener.enabled;
		return false;
	}

	void ResetCurrAction(bool interrupt)
	{			
		UIElementEffectBaseAction action = _currAction;
		if (IsShowAction) {
			SetSelectable (true);
			_autoHideTimeLeft = autoHideTimeLength;
		} else if (IsHideAction) {
			if (activeChange) {
				activeChangeTarget.SetActive (false);
			}			
			SetSelectable (true);
		}

		// interrupt is true when StopEffect cut the action short, and false when it finished on
		// its own. An action that the callback starts stays current.
		if (actionFinishCallback != null) {			
			actionFinishCallback (interrupt);
		}

		if (_currAction == action)
			_currAction = null;
	}
		
	//动画结束后调用此方法
	void FinishAction()
	{		
		
		//记录起始动作后刷新到当前状态
		bool upEffect = IsUpAction || IsShowAction;
		
		// Which action ended is read above, because this call clears the current action.
		ResetCurrAction (false);		
		
		if (upEffect) {
			ShowBreathe ();
		}
	}
		
		
	float TriggerAction(UIElementEffectBaseAction action)
	{
		float durtion = 0f;
		
		// A null slot returns 0 and leaves the running action alone. Otherwise StopEffect ends the
		// previous action with interrupt set to true before the new one becomes current.
		if (action != null){
			//回归至最原始状态
			StopEffect ();
			
			//处理状态变量
			_currAction = action;
			// These checks read _currAction, which now holds the new action.
			if (IsShowAction) {
				if (activeChange) {
					activeChangeTarget.SetActive (true);
				}
				SetSelectable (false);
			} else if (IsHideAction) {
				_autoHideTimeLeft = -1;
				SetSelectable (false);
			}
			
			//播放逻辑动作
			durtion = action.StartAction (effectView, FinishAction);
		}
		
		return durtion;
	}
		
	public float ShowAnim()
	{
		return TriggerAction (showAction);
	}
		
	public float HideAnim()
	{
		return TriggerAction (hideAction);
	}
		
	public float ShowBreathe()
	{
		return TriggerAction (breatheAction);
	}
		
	public void OnDown(GameObject go)
	{
		if (IsSelectable ()) {
			TriggerAction (downAction);
		}
	}
		
	public void OnUp(GameObject go)
	{
		if (IsSelectable ()) {
			TriggerAction (upAction);
		}
	}

	public void TryDefaultSelectedAction()
	{
		// Missing press and hide slots get default action components, and the listener is
		// subscribed only once.
		if (downAction == null) {
			downAction = gameObject.AddComponent<UIElementEffectClickDownAction> ();
		}
		if (upAction == null) {
			upAction = gameObject.AddComponent<UIElementEffectClickUpAction> ();
		}
		if(hideAction == null){
			hideAction = gameObject.AddComponent<UIElementEffectStableAction>();
			(hideAction as UIElementEffectStableAction).delayTime = 1;
		}
		if (_listener == null) {
			_listener = EventTriggerListener.Get (gameObject);
			_listener.onDown += OnDown;
			_listener.onUp += OnUp;
		}
	}

	void Awake() {
		//查找是否符合特效作用的对象名
		if (effectView == null) {
			effectView = transform;
			// The first child named UIElementEffectDefaultEffectViewName wins; if there is none,
			// the element itself is the view.
			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild (i);
				if (child.name.CompareTo (UIElementEffectDefaultEffectViewName) == 0) {
					effectView = child;
					break;
				}
			}
		}
		//END

		if (activeChangeTarget == null) {
			activeChangeTarget = effectView.gameObject;
		}

		//记录原始参数
		_scale = effectView.localScale;
		_position = effectView.localPosition;
		_eulerAngles = effectView.localRotation.eulerAngles;
		//END

		_selectable = GetComponent<Selectable> ();
		if (_selectable != null) {
			TryDefaultSelectedAction ();
		}

		//原始参数设定完成后把原始对象隐藏起来
		if (activeChange) {
			activeChangeTarget.SetActive (false);
		}
		//END
	}

	void Update()
	{
		if (_autoHideTimeLeft > 0) {
			_autoHideTimeLeft -= Time.deltaTime;
			if (_autoHideTimeLeft <= 0) {
				HideAnim ();
			}
		}
	}
}
