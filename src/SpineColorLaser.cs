/*
 * Points and stretches a laser Spine animation from this object's origin toward a local offset. It
 * picks one of five animations by the offset's length, scales the laser to that animation's drawn
 * length, and scales the masks along the path. It returns that animation's reach time.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

/// <summary>
/// 播放一个追踪弹飞行的spine动画
/// </summary>
public class SpineColorLaser : UnityEngine.MonoBehaviour {

	public SkeletonAnimation laser;
	public GameObject[] masks;
	static Dictionary<string, float> animDistance;
	static Dictionary<string, float> animReachTime;
	static SpineColorLaser()
	{
		animDistance = new Dictionary<string, float>();
		animDistance.Add("2_3", 2.55f);
		animDistance.Add("4_5", 5.68f);
		animDistance.Add("6_7", 7.15f);
		animDistance.Add("8_9", 9.94f);
		animDistance.Add("10_11", 12.89f);

		animReachTime = new Dictionary<string, float>();
		animReachTime.Add("2_3", 3f/30f);
		animReachTime.Add("4_5", 4f/30f);
		animReachTime.Add("6_7", 6f/30f);
		animReachTime.Add("8_9", 8f/30f);
		animReachTime.Add("10_11", 10f/30f);
	}

	public float StartFly(Vector2 vec)
	{
		// 两点之间距离
		float actualDistance = Vector2.Distance(Vector2.zero, vec);
		ScaleMask(actualDistance);

		// 两点之间夹角
		float angle = Vector2.Angle(Vector2.right, vec);
		// Vector2.Angle is unsigned, so a downward offset is mirrored to give 0 to 360 degrees
		// counter-clockwise from +x; (0, -1) gives 270.
		if(vec.y < 0)
		{
			angle = 360 - angle;
		}
		transform.localRotation = Quaternion.Euler (0, 0, angle);

		// 播放动画1【伸长、闪光、动作整体】
		int d = Mathf.Abs((int)vec.x) + Mathf.Abs((int)vec.y);
		string anim = null;
		if(d < 4){
			anim = "2_3";
		}else if(d < 6){
			anim = "4_5";
		}else if(d < 8){
			anim = "6_7";
		}else if(d < 10){
			anim = "8_9";
		}else{
			anim = "10_11";
		}
		// 缩放Game Object
		ScaleLaser(actualDistance, anim);

		// 动画开始
		laser.AnimationState.SetAnimation(0, anim, false);

		float time;
		if(animReachTime.TryGetValue(anim, out time))
		{
			return time;
		}
		return 1f;
	}

	void ScaleLaser(float actualDistance, string animName)
	{
		float animDistance;
		if(SpineColorLaser.animDistance.TryGetValue(animName, out animDistance))
		{
			// 缩放Game Object
			float x = actualDistance / animDistance;
			this.laser.gameObject.transform.localScale = new Vector3(x, 1, 1);
		}
	}

	void ScaleMask(float distance)
	{
		for(int i = 0; i < masks.Length; ++i)
		{
			masks[i].transform.localScale = new Vector3 (distance * 0.5f, 1, 1);
			masks[i].transform.localPosition = new Vector3(distance * 0.5f, 0, masks[i].transform.localPosition.z);
		}
	}
}
