using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRex.Utils
{
	public static class GameObjectUtil
	{
		/// <summary>
		/// Sets the alpha of every sprite, UI graphic and Spine skeleton in the object and its
		/// children, keeping their colours.
		/// </summary>
		public static void SetAlpha(this GameObject go, float alpha)
		{
			foreach (SpriteRenderer sprite in go.GetComponentsInChildren<SpriteRenderer>(true))
			{
				Color color = sprite.color;
				color.a = alpha;
				sprite.color = color;
			}
			foreach (Graphic graphic in go.GetComponentsInChildren<Graphic>(true))
			{
				Color color = graphic.color;
				color.a = alpha;
				graphic.color = color;
			}
			foreach (SkeletonRenderer spine in go.GetComponentsInChildren<SkeletonRenderer>(true))
			{
				if (spine.Skeleton != null)
				{
					Color color = spine.Skeleton.GetColor();
					color.a = alpha;
					spine.Skeleton.SetColor(color);
				}
			}
		}

		public static void SetSortingLayer(this GameObject go, string sortingLayerName)
		{
			foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
			{
				renderer.sortingLayerName = sortingLayerName;
			}
		}

		public static void SetSortingOrder(this GameObject go, int sortingOrder)
		{
			foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
			{
				renderer.sortingOrder = sortingOrder;
			}
		}

		/// <summary>
		/// Restarts every particle system in the object and its children.
		/// </summary>
		public static void PlayParticle(this GameObject go)
		{
			foreach (ParticleSystem particle in go.GetComponentsInChildren<ParticleSystem>(true))
			{
				particle.Play();
			}
		}

		/// <summary>
		/// Sets the skin of the object's Spine animation back to its setup pose and, when
		/// animName is given, starts that animation on track 0.
		/// </summary>
		public static void InitSpineAnim(this GameObject go, string skinName, string animName = null, bool loop = false)
		{
			SkeletonAnimation spine = go.GetComponentInChildren<SkeletonAnimation>();
			if (spine == null)
			{
				MTDebug.LogError("InitSpineAnim: no SkeletonAnimation on " + go.name);
				return;
			}
			if (!string.IsNullOrEmpty(skinName))
			{
				spine.Skeleton.SetSkin(skinName);
			}
			spine.Skeleton.SetToSetupPose();
			if (!string.IsNullOrEmpty(animName))
			{
				spine.AnimationState.SetAnimation(0, animName, loop);
			}
		}

		/// <summary>
		/// Starts animName on track 0 of the object's Spine animation, startTime seconds in.
		/// </summary>
		public static void ShowSpineAnim(this GameObject go, string animName, bool loop = false, float startTime = 0f)
		{
			SkeletonAnimation spine = go.GetComponentInChildren<SkeletonAnimation>();
			if (spine == null)
			{
				MTDebug.LogError("ShowSpineAnim: no SkeletonAnimation on " + go.name);
				return;
			}
			spine.AnimationState.SetAnimation(0, animName, loop).TrackTime = startTime;
		}
	}
}
