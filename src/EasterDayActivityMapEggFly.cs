/*
 * Plays one flying Easter egg. Create loads the egg prefab from Resources and sets its skin. Play
 * places the egg and runs a "strike" animation with a scale particle. When that completes, a
 * one-second curve moves the egg to the target while a fly particle shows. On arrival the skeleton
 * is hidden and the caller's callback runs with this egg and its parameters. One second later the
 * fly particle is turned off and the object destroys itself.
 */
using UnityEngine;
using System;
using Spine.Unity;

public class EasterDayActivityMapEggFly : MonoBehaviour {
	public SkeletonGraphic skeleton;
	public GameObject scaleParticle;
	public GameObject flyParticle;

	private Vector3 _targetPos;
	/// <summary>
	/// This stores the callback and its argument from Play until the flight ends, and OnFlyComplete
	/// passes both back unchanged.
	/// </summary>
	private Action<EasterDayActivityMapEggFly, object> _onComplete;
	private object _onCompleteParams;

	public static EasterDayActivityMapEggFly Create(string skinName)
	{
		var prefab = Resources.Load<GameObject> ("Activity/EasterDay/Egg");
		var go = Instantiate(prefab);
		var script = go.GetComponent<EasterDayActivityMapEggFly> ();

		script.SetSkin (skinName);
		return script;
	}

	public void Awake()
	{
		// Both particles start off, and Play and OnScaleComplete turn each on only for its own
		// phase.
		scaleParticle.SetActive (false);
		flyParticle.SetActive (false);
	}

	public void SetSkin(string skinName)
	{
		skeleton.gameObject.SetActive (true);
		skeleton.Skeleton.SetSkin (skinName);
	}
		
	public void Play(Vector2 startPos, Vector3 targetPos, Action<EasterDayActivityMapEggFly, object> onComplete, object onCompleteParams)
	{
		skeleton.gameObject.SetActive (true);
		// The 2D start position is set as local position, so z becomes 0.
		transform.localPosition = startPos;

		_targetPos = targetPos;
		_onComplete = onComplete;
		_onCompleteParams = onCompleteParams;

		scaleParticle.SetActive (true);
		skeleton.AnimationState.SetAnimation(0, "strike", false);
		// OnScaleComplete unsubscribes itself, so the flight starts once per Play.
		skeleton.AnimationState.Complete += OnScaleComplete;
	}

	private void OnScaleComplete(Spine.TrackEntry trackEntry)
	{
		skeleton.AnimationState.Complete -= OnScaleComplete;
		scaleParticle.SetActive (false);

		flyParticle.SetActive (true);
		skeleton.AnimationState.SetAnimation(0, "still", false);
		var curveTemplate = AssetUtility.CreateCurveTemplate ("Eggs_fuhuo_FlyCurve2");
		curveTemplate.target = transform;
		// The curve is given a relative distance measured from where the egg is now. With the egg
		// at (100, 0) and a target of (300, 50), that is (200, 50).
		curveTemplate.info.distanceX = _targetPos.x - transform.localPosition.x;
		curveTemplate.info.distanceY = _targetPos.y - transform.localPosition.y;
		curveTemplate.info.duration = 1;
		curveTemplate.endCallBack += OnFlyComplete;
		curveTemplate.isExecute = true;
	}

	private void OnFlyComplete()
	{
		skeleton.gameObject.SetActive (false);

		// The callback is optional and runs before the delayed destroy, while the object still
		// exists.
		if (_onComplete != null)
			_onComplete (this, _onCompleteParams);

		// 延时销毁
		Invoke("OnArrivedComplete", 1);
	}

	private void OnArrivedComplete()
	{
		flyParticle.SetActive (false);
		DestroyImmediate (gameObject);
	}
}
