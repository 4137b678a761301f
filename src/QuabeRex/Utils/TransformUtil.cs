/*
 * Extension methods for Unity Transforms: reparenting, removing all children, and setting some
 * position components while keeping the others.
 */
using UnityEngine;

namespace QuabeRex.Utils
{
	public static class TransformUtil
	{
		/// <summary>
		/// Puts child under parent (null: the scene root); by default the child keeps its local
		/// position, rotation and scale.
		/// </summary>
		public static void AddChild(this Transform parent, Transform child, bool worldPositionStays = false)
		{
			child.SetParent(parent, worldPositionStays);
		}

		public static void RemoveAllChildren(this Transform parent)
		{
			// Goes backwards because detaching a child moves the indexes of those after it.
			// Detaching before Destroy makes childCount drop at once, since Unity destroys objects
			// only at the end of the frame.
			for (int i = parent.childCount - 1; i >= 0; i--)
			{
				Transform child = parent.GetChild(i);
				child.SetParent(null, false);
				Object.Destroy(child.gameObject);
			}
		}

		public static void SetPositionXY(this Transform transform, float x, float y, bool local = false)
		{
			if (local)
			{
				// z is kept from the same space, local or world, that is being written.
				transform.localPosition = new Vector3(x, y, transform.localPosition.z);
			}
			else
			{
				transform.position = new Vector3(x, y, transform.position.z);
			}
		}

		public static void SetPositionZ(this Transform transform, float z, bool local = false)
		{
			if (local)
			{
				Vector3 pos = transform.localPosition;
				transform.localPosition = new Vector3(pos.x, pos.y, z);
			}
			else
			{
				Vector3 pos = transform.position;
				transform.position = new Vector3(pos.x, pos.y, z);
			}
		}
	}
}
