/*
 * Plays one Spine animation on each SkeletonAnimation under this object, starting them one after
 * another with a fixed gap. It calls a callback once as many Complete events have arrived as there
 * are skeletons. Skeletons are gathered in Awake, subscribed in Start, and started by the
 * coroutine that PlayAnim launches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

//播放一个Spine异步动画，进行全面监听（解释：当这段动画播放完的时候，CallBackAction函数才被执行）
public class SpineAnimOneByOne : UnityEngine.MonoBehaviour {

	public float deltaTime;
	public string animName;
	public float delay;
	System.Action<string> CallBackWhenFinish;

	List<SkeletonAnimation> skeleAnims;

	int TotalCountOfSpine = 0;
	int CountOfSpine = 0;

	void Awake ()
	{
		skeleAnims = new List<SkeletonAnimation> ();
		GetSkeletonAnimationsInChildren (transform, skeleAnims);
	}

	void Start ()
	{
		foreach(SkeletonAnimation anim in skeleAnims) {
			anim.AnimationState.Complete += new Spine.AnimationState.TrackEntryDelegate (OnSpineAnimEnd);
		}
	}

	void GetSkeletonAnimationsInChildren (Transform root, List<SkeletonAnimation> result)
	{
		// Nothing is gathered if this object is inactive during Awake; inactive children are
		// included.
		if (!root.gameObject.activeSelf)
			return;
		result.AddRange (root.GetComponentsInChildren<SkeletonAnimation> (true));
	}

	public void PlayAnim (string _animName, bool needAutoHide = true, System.Action<string> _CallBackWhenFinish = null)
	{
		if (needAutoHide) {
			foreach(SkeletonAnimation anim in skeleAnims) {
				anim.gameObject.SetActive (false);
			}
		}
		if (gameObject.activeSelf) {
			CallBackWhenFinish = _CallBackWhenFinish;
			StartCoroutine (IPlayAnim (_animName ?? animName));
		}
	}

	public float GetDuration (bool calculateDelay)
	{
		float duration = 0;
		if (calculateDelay) {
			duration += delay;
		}
		// Example: 4 skeletons, deltaTime 0.1 and delay 0.2 give 0.6. That is the time the
		// coroutine needs to start all of them, not the animation length.
		duration += skeleAnims.Count * deltaTime;
		return duration;
	}

	IEnumerator IPlayAnim (string _animName)
	{		
		if (delay > 0) {
			yield return new WaitForSeconds (delay);
		}
                    
		TotalCountOfSpine = skeleAnims.Count;
		CountOfSpine = 0;
                    
		for (int i = 0; i < skeleAnims.Count; i++) {
			SkeletonAnimation anim = skeleAnims [i];
			anim.CloseAutoCheck ();
			anim.loop = false;
			// Clearing the name first makes the next assignment a change even when the same
			// animation played last, so it restarts.
			anim.AnimationName = null;
			anim.AnimationName = _animName;
			anim.gameObject.SetActive (true);

			if (deltaTime > 0) {
				yield return new WaitForSeconds (deltaTime);
			}
		}
	}

	void OnSpineAnimEnd (Spine.TrackEntry entry)
	{
		CountOfSpine++;
		// Once the count reaches the total, each later Complete also calls the callback, until the
		// coroutine resets the count.
		if (CountOfSpine < TotalCountOfSpine) {
			return;
		}

		if (CallBackWhenFinish != null) {
			CallBackWhenFinish (entry.animation.Name);
		}
	}
}
