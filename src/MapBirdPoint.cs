/*
 * Gives birds a random point around the object's starting position, bounded on x and z by
 * minRadius and maxRadius.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Rendering;
using QuabeRex.Actions;
using QuabeRex.Utils;
using QuabeRex;

public class MapBirdPoint : MonoBehaviour
{

	public Vector3 maxRadius;
	public Vector3 minRadius;
	Vector3 _centerPos;

	public BirdType[] targetBirdTypes = new BirdType[]{BirdType.GraySparrow, BirdType.BlueSparrow, BirdType.YellowSparrow};
	void Awake()
	{
		_centerPos = transform.position;
	}
	/// <summary>
	/// The angle in [-1, 1] radians keeps cos between about 0.54 and 1, while sin spans about -0.84
	/// to 0.84.
	/// </summary>
	public Vector3 GetRandomPosition()
	{
		Vector3 result = _centerPos;
		if (Jumpable()) {
			float radius = Random.Range(-1f, 1f);
			float randomX = Random.Range(minRadius.x, maxRadius.x);
			float randomZ = Random.Range(minRadius.z, maxRadius.z);
			result.x += randomX * Mathf.Sin(radius);
			result.z += randomZ * Mathf.Cos(radius);
		}
		return result;
	}
	/// <summary>
	/// A zero maxRadius turns movement off, and GetRandomPosition then returns the centre
	/// unchanged.
	/// </summary>
	public bool Jumpable()
	{
		return maxRadius.sqrMagnitude > 0f;
	}
}
