/*
 * Supplies random landing spots near this object for butterflies.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Rendering;

public class MapButterflyPoint : MonoBehaviour {

	public float radius = 0.3f;
	/// <summary>
	/// Angles in [-1, 1] radians keep cos positive, so z never decreases. A radius of 0 returns the
	/// point itself.
	/// </summary>
	public Vector3 GetRandomPosition()
	{
		Vector3 result = transform.position;
		if (radius > 0f) {
			float angel = Random.Range(-1f, 1f);
			float randomRadius = Random.Range(0f, radius);
			result.x += randomRadius * Mathf.Sin(angel);
			result.z += randomRadius * Mathf.Cos(angel);
		}
		return result;
	}
}
