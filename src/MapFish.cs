/*
 * Plays the fish's Spine animations in a random chain, starting a new one each time the current
 * one completes.
 */
using UnityEngine;
using Spine.Unity;

public class MapFish : MonoBehaviour {

	public string[] AnimName = new string[]{"moren_1", "moren_2", "moren_3", "moren_4", "tiaoyue"};
	private SkeletonAnimation _fishAnim;
	private string _currFishAnim;
	void Start() {

		_fishAnim = gameObject.GetComponent<SkeletonAnimation>();
		if (_fishAnim == null) {
			return;
		}

		_fishAnim.AnimationState.Complete += OnAnimComplete;
		PlayFishAnim();
	}

    /// <summary>
    /// Makes up to as many random picks as there are names, looking for one that differs from the
    /// current animation. If every pick repeats it, no new animation is set.
    /// </summary>
    public void PlayFishAnim () {
		for(int i = 0;i < AnimName.Length;i++)
		{
			int index = Random.Range(0, AnimName.Length);
			if(_currFishAnim != AnimName[index])
			{
				_fishAnim.AnimationName = AnimName[index];
				_currFishAnim = AnimName[index];
				break;
			}
		}
	}

	public void OnAnimComplete(Spine.TrackEntry trackEntry) {
		PlayFishAnim();
	}
}
