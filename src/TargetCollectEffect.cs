/*
 * Plays the arrival feedback when a collected target reaches its view. Types with their own Spine
 * clip play it once on track 0; every other type gets a quick scale punch run as an MTSequence.
 * SetView binds the GameObject and its type. The punch is tagged so that ResetView can stop it and
 * restore the scale recorded at binding.
 */
using UnityEngine;
using Spine.Unity;
using QuabeRex.Actions;

public class TargetCollectEffect {
	public TargetType targetType
	{
		get{
			return _type;
		}
	}
	GameObject _view = null;
	TargetType _type;
	public int tag = 100001;
	SkeletonGraphic _anim = null;
	public SkeletonGraphic anim {
		get {
			// Looked up on first use after each SetView, then cached while found.
			if (_anim == null) {
				_anim = _view.GetComponentInChildren <SkeletonGraphic>();
			}			
			return _anim;
		}
	}

	Vector3 _scale;
	float _lastAnimTime = 0;
	public void SetView(GameObject value, TargetType type) {		
		if (_view != value) {
			// Runs before the fields change, so the old view is stopped and set back to its own
			// recorded scale.
			ResetView();
			_view = value;
			_anim = null;
			_lastAnimTime = 0;
			_scale = _view.transform.localScale;
			_type = type;
		}
	}

	public void ShowAnimCollected()
	{
		if (_view != null) {
			if (_type == TargetType.CupCake)
				anim.AnimationState.SetAnimation(0, "Cake_arrived", false);
			else if (_type == TargetType.Waffle)
				anim.AnimationState.SetAnimation(0, "Waffle_arrived", false);
			else if (_type == TargetType.Antique)				
					anim.AnimationState.SetAnimation(0, "antiquebox_arrived", false);
			else if (_type == TargetType.Envelope)				
					anim.AnimationState.SetAnimation(0, "envelope_arrived", false);
			else if (_type == TargetType.Mice)				
					anim.AnimationState.SetAnimation(0, "mice_arrived", false);
			else if (_type == TargetType.Alternater)
				anim.AnimationState.SetAnimation(0, "safe_arrived", false);
			else if (_type == TargetType.EndlessWall
			         || _type == TargetType.Button
			         || _type == TargetType.MusicNote
			         || _type == TargetType.Clock
			         || _type == TargetType.Umbrella
			         || _type == TargetType.Table
			         || _type == TargetType.Door
			         || _type == TargetType.Statue
			         || _type == TargetType.Lamp
			         || _type == TargetType.Telephone
			         || _type == TargetType.CuckooClock
			         || _type == TargetType.MarkedJelly)
			{
				anim.AnimationState.SetAnimation(0, "arrived", false);
			}
			else {
				float time = Time.time;
				// Punches closer together than 0.06 seconds are dropped; an accepted one first
				// stops the running punch and restores the scale.
				if (time - _lastAnimTime >= (0.06f)) {
					_lastAnimTime = time;
					ResetView();

					// Grows to 1.7 times the recorded scale in 0.15 seconds, then returns to it in
					// 0.35.
					MTSequence s = new MTSequence (
						              new MTScaleTo (0.15f, _scale * 1.7f),
						              new MTScaleTo (0.35f, _scale)
					              );

					s.Tag = tag;
					_view.RunAction (s);
				}
			}			
		}
	}
		
	private void ResetView()
	{
		if (_view != null) {
			var actionState = _view.GetActionState(tag);
			if (actionState != null) {
				MTActionManager.StopAction (actionState);
				_view.transform.localScale = _scale;
			}
		}
	}
}
